// Stand-in for the GradientWaittingBar control library, which no registry serves.
// FNakladyWyn.cs only names the namespace in a using directive; nothing of it is called.
namespace GradientWaittingBar
{
}
