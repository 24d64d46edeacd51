// Stand-in for the Android platform's Java.Lang namespace: the base of every bound Java class.
namespace Java.Lang
{
    public class Object
    {
    }
}
