// Map.cs and Profile.cs import this namespace; nothing in it is used at present.
namespace Externals {
}
