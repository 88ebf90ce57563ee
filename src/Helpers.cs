// GuiListener.cs imports this namespace; it binds to nothing in it.
namespace Helpers {}
