/// <summary>
/// Told which Rivr feed row (by character key) was tapped.
/// </summary>
public interface IRivrItemSelect
{
    void DidSelectItem(string key);
}
