/*
 * Describes one navigation menu entry: the page it opens, its icon and text, a permission string,
 * its menu type and its sort order.
 */
using System;
using Renlevel.Mobile.Maui.Contracts.Services;
using static Renlevel.Mobile.MauiCore.Enums.MenuEnums;
using Renlevel.Mobile.MauiCore.Contracts.Model;

namespace Renlevel.Mobile.Maui.Model
{
    public class MenuItem
    {
        public MenuItem()
        {
            // Entries are visible unless a caller hides them.
            Visible = true;
        }

        public PageEnum ItemType { get; set; }

        public string Description { get; set; }

        public Type TargetType { get; set; }

        public string IconSource { get; set; }

        public string Permission { get; set; }

        public MenuTypeEnum Type { get; set; }

        public int Order { get; set; }

        public bool Visible { get; set; }
    }
}
