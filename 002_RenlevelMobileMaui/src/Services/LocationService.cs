using Renlevel.Mobile.Maui.Contracts.Services;
using Microsoft.Maui.Devices.Sensors;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Renlevel.Mobile.Maui.Services
{
    public class LocationService : ILocationService
    {
        /// <summary>
        /// Returns null whenever the location or an address cannot be found, including when
        /// permission is refused or the feature is missing; callers must handle null.
        /// </summary>
        public async Task<Placemark> GetCurrentAddress()
        {
            Placemark placemark = null;
            Location loc = null;
            try
            {
                loc = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.High));
                if (loc != null)
                {
                    try
                    {
                        var lat = loc.Latitude;
                        var lon = loc.Longitude;
                        var alt = loc.Altitude;

                        // Only the first placemark is used; an empty or null list gives null.
                        var placemarks = await Geocoding.GetPlacemarksAsync(lat, lon);
                        placemark = placemarks?.FirstOrDefault();
                    }
                    catch (Microsoft.Maui.ApplicationModel.FeatureNotSupportedException ex)
                    {
                        // Geocoding not supported on this device
                        return null;
                    }
                    catch (Exception ex)
                    {
                        // Other problems finding the location by latitude and longitude
                        return null;
                    }
                }
                // Reached with null when the device returned no location.
                return placemark;
            }
            //Catch if the device does not support geolocation
            catch (Microsoft.Maui.ApplicationModel.FeatureNotSupportedException fnsEx)
            {
                // Geolocation not supported on this device
                return null;
            }
            //Handle not enabled or not authorized for the app
            catch (Microsoft.Maui.ApplicationModel.FeatureNotEnabledException fneEx)
            {
                // Geolocation not enabled on this device or app does not have permission
                return null;
            }
            //Handle not authorized on the device
            catch (Microsoft.Maui.ApplicationModel.PermissionException pEx)
            {
                // Permissions not granted
                return null;
            }
            catch (Exception ex)
            {
                // Unable to get location
                return null;
            }
        }
    }
}
