namespace ADS
{
    /// <summary>
    /// Names four item actions: Read, Create, Update and Delete.
    /// </summary>
    public enum ItemActionEnum
    {
        Read,
        Create,
        Update,
        Delete
    }
}
