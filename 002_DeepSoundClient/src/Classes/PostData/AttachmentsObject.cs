namespace DeepSoundClient.Classes.PostData
{
    /// <summary>
    /// A file that a post or product carries: its local path, its field name, and whether it is a link.
    /// </summary>
    public class AttachmentsObject
    {
        public string FileUrl { get; set; }

        public string Xname { get; set; }

        public string IsLink { get; set; }
    }
}
