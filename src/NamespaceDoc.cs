/*
 * Declares an empty class whose constructor does nothing and holds no state.
 */
namespace Shell.NET.XmlRichDocument
{
	class NamespaceDoc
	{
		public NamespaceDoc()
		{
		}
	}
}
