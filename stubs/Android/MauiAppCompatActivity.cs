// Stands in for Microsoft.Maui.MauiAppCompatActivity (MAUI's Android activity base), which the
// plain net10.0 Microsoft.Maui.Core does not have.
namespace Microsoft.Maui
{
    public class MauiAppCompatActivity : global::Android.App.Activity
    {
    }
}
