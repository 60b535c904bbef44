/*
 * Creates page instances from their types by reflection, and keeps a static page dictionary that
 * is shared by all instances.
 */
using Renlevel.Mobile.Maui.Contracts.Services;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;

namespace Renlevel.Mobile.Maui.Services
{
    public class ViewResolverService : IViewResolverService
    {
        public static Dictionary<Type, Page> PagesDictionary { get; set; } = new Dictionary<Type, Page>();

        /// <summary>
        /// Creates a new page on every call. The type needs a public parameterless constructor, and
        /// a type that is not a Page throws InvalidCastException.
        /// </summary>
        public Page GetViewbyType(Type viewType) => (Page)Activator.CreateInstance(viewType);
    }
}
