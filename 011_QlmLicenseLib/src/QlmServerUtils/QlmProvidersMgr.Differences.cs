/*
 * Compares this manager's provider list with another's by provider name and reports which entries
 * differ. GetDifferences pairs providers through name-keyed dictionaries and uses
 * QlmProvider.Equals to skip matching pairs. For each mismatch it writes a per-property
 * description, built by reflection, into the local provider's ErrorMessage. Providers present on
 * only one side are returned unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace QlmServerUtils
{
    public partial class QlmProvidersMgr
    {
        public bool ContainsProviderByName(string providerName)
        {
            // Exact, case-sensitive name match, unlike FindProvider, which ignores case.
            return Providers.Any(x => string.Equals(x.Name, providerName));

        }


        public List<QlmProvider> GetDifferences(QlmProvidersMgr other)
        {


            List<QlmProvider> retval = new List<QlmProvider>();

            // ToDictionary throws if either list holds two providers with the same name.
            Dictionary<string, QlmProvider> dict1 = this.Providers.ToDictionary(x => x.Name);
            Dictionary<string, QlmProvider> dict2 = other.Providers.ToDictionary(x => x.Name);

            foreach (QlmProvider provider in Providers)
            {
                QlmProvider otherProvider = null;

                if (dict2.TryGetValue(provider.Name, out otherProvider))
                {

                    if (provider.Equals(otherProvider))
                        continue;


                    retval.Add(provider);
                    // The local provider is both returned and modified; the description treats the
                    // other manager's values as expected.
                    provider.ErrorMessage= GetPropertyDifferencesAsString(provider,otherProvider);



                }
                else
                {
                    retval.Add(provider);
                }

            }
            // Providers found only in the other manager are added after the local ones, with no
            // ErrorMessage set.
            foreach (QlmProvider otherProvider in other.Providers)
            {
                if (!dict1.ContainsKey(otherProvider.Name))
                {
                    retval.Add(otherProvider);

                }


            }



            return retval;
        }





        /// <summary>
        /// Compares every public property of QlmProvider. Pairs where both values are null are
        /// skipped, and a null on one side only counts as a difference. Entries are appended with
        /// no separator: for Country "US" here and "UK" in the other provider, the text is
        /// "Country, Expected UK, Found US".
        /// </summary>
        private string GetPropertyDifferencesAsString(QlmProvider a, QlmProvider b)
        {
            StringBuilder sb = new StringBuilder();

            // Use reflection to get all public properties
            PropertyInfo[] properties = typeof(QlmProvider).GetProperties();


            for (int i = 0; i < properties.Length; i++)
            {
                object val1 = properties[i].GetValue(a);
                object val2 = properties[i].GetValue(b);


                if (val1 == null && val2 == null)
                    continue; 


                if (val1 == null || !val1.Equals(val2))
                {
                    sb.Append($"{properties[i].Name}, Expected {val2}, Found {val1}");

                }


            }



            return sb.ToString();
        }




    }
}
