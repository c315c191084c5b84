using System.IO;

/// <summary>
/// Override entries in the shop config format (items only); ShopConfig.Override applies them by id.
/// </summary>
public class ShopOverride : ShopConfig
{
    public static new ShopOverride Load(Stream s)
    {
        ShopOverride config = new ShopOverride();
        config.Read(s);
        return config;
    }
}
