using Microsoft.Maui.Controls;
using System;

namespace Renlevel.Mobile.Maui.Helpers
{
    /// <summary>
    /// The attached properties of <see cref="BindableProperties"/> read and written as extension methods.
    /// </summary>
    public static class BindablePropertiesExtensions
    {
        public static Guid GetId(this BindableObject target) => BindableProperties.GetId(target);

        public static void SetId(this BindableObject target, Guid value) => BindableProperties.SetId(target, value);

        public static Image GetImage(this BindableObject target) => BindableProperties.GetImage(target);
    }
}
