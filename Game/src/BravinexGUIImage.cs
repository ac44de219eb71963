
// The framework's image helpers; the panels import the namespace and use nothing from it.
namespace BravinexGUIImage {
}
