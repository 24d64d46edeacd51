namespace DeepSoundClient.Classes.Product
{
    /// <summary>
    /// A product of the store as the replies carry it.
    /// </summary>
    public class ProductDataObject
    {
    }
}
