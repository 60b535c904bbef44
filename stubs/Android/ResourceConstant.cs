// Stands in for the Android resource designer assembly's base class
// (_Microsoft.Android.Resource.Designer.ResourceConstant) that Resource.Designer.cs derives from.
namespace _Microsoft.Android.Resource.Designer
{
    public abstract class ResourceConstant
    {
    }
}
