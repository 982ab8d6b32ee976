
/// <summary>
/// Plain data type that holds only a name.
/// </summary>
public class Province
{
    public string Name;
}
