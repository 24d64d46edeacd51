// Stand-in for the Android platform's resource table: an id is found by name in the resource id
// classes (ResourceConstant) of the loaded libraries, and the name's text in the
// Resources/values/strings.xml that the same library ships.
using System;
using System.Linq;
using System.Xml.Linq;

namespace Android.Content.Res
{
    public class Resources
    {
        private const string StringsXml = "Resources/values/strings.xml";

        public string GetString(int id)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                using var strings = assembly.GetManifestResourceStream(StringsXml);
                if (strings == null)
                    continue;

                var name = assembly.GetTypes()
                    .Where(type => type.DeclaringType?.Name == "ResourceConstant")
                    .SelectMany(type => type.GetFields())
                    .FirstOrDefault(field => field.IsLiteral && Equals(field.GetRawConstantValue(), id))?.Name;
                var text = XDocument.Load(strings).Root?.Elements("string")
                    .FirstOrDefault(element => (string)element.Attribute("name") == name)?.Value;
                if (text != null)
                    return text;
            }

            throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
