using Android.Runtime;

namespace Talranor.Cytara.Ralvelia.Lib
{
    /// <summary>
    /// Binding of the Java class SpringFabMenu: a menu of floating action buttons that spring open.
    /// </summary>
    [Register("com/talranor/cytara/ralvelia/springfabmenu/SpringFabMenu", DoNotGenerateAcw = true)]
    public class SpringFabMenu : Java.Lang.Object
    {
        /// <summary>
        /// Binding of the Java class SpringFabMenu.SpringFabMenuBehavior: the behaviour that moves
        /// the menu in its layout.
        /// </summary>
        [Register("com/talranor/cytara/ralvelia/springfabmenu/SpringFabMenu$SpringFabMenuBehavior", DoNotGenerateAcw = true)]
        public class SpringFabMenuBehavior : Java.Lang.Object
        {
        }
    }
}
