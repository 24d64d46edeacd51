/*
 * Declares two enums: ApiType (Image, Text, None) and ApiPosition (Left, Right).
 */
namespace DeepSoundClient.Classes.Chat
{
    public enum ApiType { Image, Text, None }
    public enum ApiPosition { Left, Right }
}
