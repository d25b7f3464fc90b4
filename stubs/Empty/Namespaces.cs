// Stand-ins for the RTEditor and UIWidgets namespaces: the game names them in `using` lines but uses nothing
// from them, and C# needs at least one type in a namespace for the `using` to compile.
namespace RTEditor
{
    internal class Placeholder { }
}

namespace UIWidgets
{
    internal class Placeholder { }
}
