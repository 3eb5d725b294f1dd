/*
 * Holds one forecast entry: a date, a Celsius reading and a summary, each stored and returned
 * unchanged. The Fahrenheit value is derived on every read.
 */
using System;

namespace QlmWebService
{
    public class WeatherForecast
    {
        private DateOnly date;
        public DateOnly Date
        {
            get
            {
                return date;
            }
            set
            {
                date = value;
            }
        }

        private int temperatureC;
        public int TemperatureC
        {
            get
            {
                return temperatureC;
            }
            set
            {
                temperatureC = value;
            }
        }

        /// <summary>
        /// Dividing by 0.5556 approximates multiplying by 1.8, and the int cast truncates toward
        /// zero. For 20, 20 / 0.5556 ≈ 35.997 becomes 35, giving 67 rather than 68.
        /// </summary>
        public int TemperatureF => 32 + (int)(TemperatureC / 0.5556);

        private string summary;
        public string Summary
        {
            get
            {
                return summary;
            }
            set
            {
                summary = value;
            }
        }
    }
}
