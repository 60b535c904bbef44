using Microsoft.Maui.Controls;
using Renlevel.Mobile.Model;
using System;

namespace Renlevel.Mobile.Maui.Helpers
{
    /// <summary>
    /// Attached properties let any view carry extra data for code that reads it later.
    /// </summary>
    public class BindableProperties
    {
        //Used for View Controls
        public static readonly BindableProperty PermissionProperty = BindableProperty.CreateAttached("Permission",
            typeof(string),
            typeof(BindableProperties),
            string.Empty
        );

        //Used for View Controls
        public static string GetPermission(BindableObject target)
        {
            return (string)target.GetValue(PermissionProperty);
        }

        //Used for View Controls
        public static void SetPermission(BindableObject target, string value)
        {
            target.SetValue(PermissionProperty, value);
        }

        //Used for View Controls
        public static readonly BindableProperty IdProperty = BindableProperty.CreateAttached("Id",
            typeof(Guid),
            typeof(BindableProperties),
            Guid.Empty
        );

        //Used for View Controls
        public static Guid GetId(BindableObject target)
        {
            return (Guid)target.GetValue(IdProperty);
        }

        //Used for View Controls
        public static void SetId(BindableObject target, Guid value)
        {
            target.SetValue(IdProperty, value);
        }

        //Used for View Controls
        public static readonly BindableProperty ObjectProperty = BindableProperty.CreateAttached("Object",
            typeof(object),
            typeof(BindableProperties),
            null
        );

        //Used for View Controls
        public static object GetObject(BindableObject target)
        {
            return target.GetValue(ObjectProperty);
        }

        //Used for View Controls
        public static void SetObject(BindableObject target, object value)
        {
            target.SetValue(ObjectProperty, value);
        }
        
        //Used for View Controls
        public static readonly BindableProperty ImageProperty = BindableProperty.CreateAttached("Image",
            typeof(Image),
            typeof(BindableProperties),
            null
        );

        //Used for View Controls
        public static Image GetImage(BindableObject target)
        {
            return (Image)target.GetValue(ImageProperty);
        }

        //Used for View Controls
        public static void SetImage(BindableObject target, Image value)
        {
            target.SetValue(ImageProperty, value);
        }

        //Used for View Controls
        public static readonly BindableProperty LabelProperty = BindableProperty.CreateAttached("Label",
            typeof(Label),
            typeof(BindableProperties),
            null
        );

        //Used for View Controls
        public static Label GetLabel(BindableObject target)
        {
            return (Label)target.GetValue(LabelProperty);
        }

        //Used for View Controls
        public static void SetLabel(BindableObject target, Label value)
        {
            target.SetValue(LabelProperty, value);
        }
    }
}
