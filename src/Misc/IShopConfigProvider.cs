/// <summary>
/// Exposes a ShopConfig through a read-only property.
/// </summary>
public interface IShopConfigProvider
{
    ShopConfig shopConfig { get; }
}
