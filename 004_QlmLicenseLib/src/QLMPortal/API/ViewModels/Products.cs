/*
 * Holds one product entry with its name, product identifier and numeric ID.
 */
namespace QLMPortal.API.ViewModels
{
    public class Products
    {
        public string Product { get; set; }
        public string ProductID { get; set; }
        public int ID { get; set; }
    }
}
