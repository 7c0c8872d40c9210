namespace ADS
{
    /// <summary>
    /// Contract for models that expose a settable IsEmpty flag marking them as empty.
    /// </summary>
    public interface IBasicModel
    {
        bool IsEmpty { get; set; }
    }
}
