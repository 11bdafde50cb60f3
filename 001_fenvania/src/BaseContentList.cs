namespace fenvania
{
    /// <summary>
    /// What a main category's BaseContentListGetData points back to: the content list that loaded
    /// it (CommonContentList).
    /// </summary>
    public class BaseContentList
    {
    }
}
