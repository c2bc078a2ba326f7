// Stand-in for the namespaces SimpleJSON and HeuristicUtils, which the scripts name only in a using.
namespace SimpleJSON
{
	/// <summary>Only makes `using SimpleJSON;` compile: a namespace exists only if it holds a type.</summary>
	internal static class NamespaceAnchor { }
}

namespace HeuristicUtils
{
	/// <summary>Only makes `using HeuristicUtils;` compile: a namespace exists only if it holds a type.</summary>
	internal static class NamespaceAnchor { }
}
