/// <summary>
/// Plain holder for one coin package. Apart from the integer id, it keeps the product name, coin
/// count, title, price and discounted product name as the strings it is given.
/// </summary>
public class CoinPackageModel
{
    public int Id;
    public string ProductName;
    public string CoinNumber;
    public string Title;
    public string Price;
    public string DiscountedProductName;
    public CoinPackageModel(int id, string productName,string coinNumber,string title,string price,string discountedProductName)
    {
        this.Id = id;
        this.ProductName = productName;
        this.CoinNumber = coinNumber;
        this.Title = title;
        this.Price = price;
        this.DiscountedProductName = discountedProductName;
    }
}
