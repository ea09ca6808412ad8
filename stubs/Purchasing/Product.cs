// Stand-in for the maker's store wrapper's Product description (Torvotor.Purchasing).
namespace Torvotor.Purchasing
{
    public class Product
    {
        public string ID;
        public string ProductNameGooglePlay;
        public string ProductNameApple;
        public UnityEngine.Purchasing.ProductType Type;
    }
}
