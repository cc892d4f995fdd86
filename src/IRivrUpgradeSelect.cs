/// <summary>
/// Told which Rivr upgrade (by upgrade key) was bought.
/// </summary>
public interface IRivrUpgradeSelect
{
    void DidSelectItem(string upgradeKey);
}
