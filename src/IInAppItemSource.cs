/// <summary>
/// The shop that owns an InAppItem row. A row buys through PurchaseManager itself and asks
/// nothing of its shop.
/// </summary>
public interface IInAppItemSource
{
}
