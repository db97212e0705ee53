// Stand-in for the LCVRKitFree library: the scripts name its namespace and use nothing from it.
namespace LCVRKitFree
{
}
