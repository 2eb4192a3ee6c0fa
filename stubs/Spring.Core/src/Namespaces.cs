// Stands in for Spring.NET namespaces that the program only names in using directives
// (no member of them is called): each needs one type so that the namespace exists.
namespace Spring.Util { internal static class NamespaceMarker { } }
namespace Spring.Core { internal static class NamespaceMarker { } }
namespace Spring.Expressions { internal static class NamespaceMarker { } }
namespace Spring.Collections.Generic { internal static class NamespaceMarker { } }
namespace Spring.Context.Attributes { internal static class NamespaceMarker { } }
namespace Spring.Objects.Factory.Attributes { internal static class NamespaceMarker { } }
