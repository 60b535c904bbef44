/*
 * Checks permission names against the current account's claims and hides buttons whose attached
 * permission the account lacks. SetPermission(object) walks a view tree recursively, descending
 * through the listed container types and stopping at buttons, whose visibility comes from
 * HasPermission. The account service is fetched from App.Services each time claims are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using Renlevel.Mobile.MauiCore.Contracts.Model;

namespace Renlevel.Mobile.Maui.Helpers;

public static class SecurityHelper
{
    private static IAccountInfoService _accountInfoService;

    /// <summary>
    /// A fresh list is built on each access; Contains compares exact types, so subclasses of these
    /// containers are not descended into.
    /// </summary>
    private static List<Type> _layouts
    {
        get => new List<Type>
            {
                typeof(ContentView),
                typeof(ScrollView),
                typeof(StackLayout),
                typeof(AbsoluteLayout),
                typeof(Grid)
            };
    }

    private static IAccountInfoService AccountInfoService
    {
        get
        {
            _accountInfoService = App.Services.GetService<IAccountInfoService>();
            return _accountInfoService;
        }
    }

    public static bool HasPermission(string permission)
    {
        var loginUserClaims = AccountInfoService.SecurityClaims;
        if (!string.IsNullOrEmpty(permission))
        {
            // Case-insensitive substring test, so a permission "ab" matches a claim "xABc"; an
            // empty or null permission grants access.
            return loginUserClaims.Select(c => c.Permission).Any(p => p.ToLower().Contains(permission.ToLower()));
        }
        return true;
    }

    public static bool HasPermission(this string permission, string issuer)
    {
        var loginUserClaims = AccountInfoService.SecurityClaims;
        if (!string.IsNullOrEmpty(permission))
        {
            // Exact case-insensitive match on permission and issuer joined by a dot, so "p" with
            // issuer "i" matches only a claim "p.i".
            return loginUserClaims.Select(c => c.Permission).Any(p => p.ToLower() == (permission + "." + issuer).ToLower());
        }
        return true;
    }

    private static void SetPermission(this Button button)
    {
        var permission = BindableProperties.GetPermission(button);
        button.IsVisible = HasPermission(permission);
    }

    public static void SetPermission(object layoutItem)
    {
        var layoutType = layoutItem.GetType();
        if (_layouts.Contains(layoutType))
        {

            if (layoutItem is Layout layout)
            {
                foreach (var view in layout.Children)
                {
                    SetPermission(view);
                }
            }

            //It is not a subclass of Layout
            if (layoutType == typeof(ScrollView))
            {
                if (layoutItem is ScrollView scrollview)
                {
                    SetPermission(scrollview.Content);
                }
            }
            if (layoutItem is ContentView contentView && contentView.Content != null)
                SetPermission(contentView.Content);
            return;
        }

        // Anything that is neither a listed container nor a Button, Button subclasses included, is
        // left untouched.
        if (!(layoutItem is Button button))
        {
            return;
        }
        // Here button is typed Button, so this calls the private Button overload instead of
        // recursing.
        SetPermission(button);
    }
}
