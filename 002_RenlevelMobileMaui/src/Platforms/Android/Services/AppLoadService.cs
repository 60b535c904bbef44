/*
 * Opens links on Android through the MAUI Launcher. When opening the link's URI throws, it falls
 * back to the app's Google Play page, trying the store app's market URI first and the Play web URL
 * second.
 */
using System;
using Microsoft.Maui.ApplicationModel;
using Renlevel.Mobile.Maui.Contracts.Services;
using Renlevel.Mobile.Maui.Platforms.Android.Constants;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.MauiCore.Contracts.Services;

namespace Renlevel.Mobile.Maui.Platforms.Android.Services
{
    public class AppLoadService : IAppLoadService
    {
        public AppLoadService()
        {
        }

        /// <summary>
        /// Opens a valid Url
        /// </summary>
        /// <param name="link">Link</param>
        public void OpenURL(Link link)
        {
            try
            {
                // The task from OpenAsync is not awaited, so the catch sees only exceptions raised
                // before it returns, such as a UriFormatException from a malformed or null
                // LinkValue.
                Launcher.OpenAsync(new Uri(link.LinkValue));
            }
            catch (Exception ex)
            {
                SearchAppOnStore(link);
            }
        }

        /// <summary>
        /// Open application
        /// </summary>
        /// <param name="link">Link</param>
        public void OpenApp(Link link)
        {
            try
            {
                Launcher.OpenAsync(new Uri(link.LinkValue));
            }
            catch (Exception ex)
            {
                SearchAppOnStore(link);
            }
        }

        /// <summary>
        /// Builds store URIs from link.AndroidAppId; if the market URI throws, the https Play URL
        /// is tried, and an exception from that second attempt reaches the caller.
        /// </summary>
        private void SearchAppOnStore(Link link)
        {
            try
            {
                Launcher.OpenAsync(new Uri(Constants.Urls.googlePlayAppUrlBase + link.AndroidAppId));
            }
            catch (Exception ex)
            {
                Launcher.OpenAsync(new Uri(Constants.Urls.googlePlayWebUrlBase + link.AndroidAppId));
            }
        }
    }
}
