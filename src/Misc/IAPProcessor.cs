/// <summary>
/// Type of Singleton.IAPProcessor; purchases are handled by IAPLoading.
/// </summary>
public class IAPProcessor
{
}
