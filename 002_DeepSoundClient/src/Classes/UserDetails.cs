namespace DeepSoundClient.Classes
{
    /// <summary>
    /// The signed-in user, as the calls that act for that user read it.
    /// </summary>
    public static class UserDetails
    {
        public static string UserId { get; set; }

        public static string Email { get; set; }

        public static string Username { get; set; }
    }
}
