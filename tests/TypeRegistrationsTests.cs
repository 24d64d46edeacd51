using Android.Runtime;
using Talranor.Cytara.Ralvelia.Lib;
using Xunit;

namespace DeepSoundClient.Tests
{
    public class TypeRegistrationsTests
    {
        [Fact]
        public void RegisteredPackageTurnsJavaNamesIntoBindingTypes()
        {
            // Packages must be registered before any lookup. The last lookup checks that a Java
            // name outside the registered bindings resolves to null.
            Java.Interop.__TypeRegistrations.RegisterPackages();

            Assert.Equal(typeof(SpringFabMenu), TypeManager.FindManagedType("com/talranor/cytara/ralvelia/springfabmenu/SpringFabMenu"));
            Assert.Equal(typeof(SpringFabMenu.SpringFabMenuBehavior), TypeManager.FindManagedType("com/talranor/cytara/ralvelia/springfabmenu/SpringFabMenu$SpringFabMenuBehavior"));
            Assert.Null(TypeManager.FindManagedType("com/talranor/cytara/ralvelia/springfabmenu/SpringFabButton"));
        }
    }
}
