/*
 * Generic HTTP helpers keyed by URL: GETs returning a list, one typed object or raw bytes, and
 * POSTs with or without a typed result.
 */
namespace Renlevel.Mobile.MauiCore.Contracts.Services
{
    public interface IRestService
    {
        Task<List<T>> LoadDataAsync<T>(string url, object parameters = null);

        /// <summary>
        /// T must have a parameterless constructor, as in the typed POST calls.
        /// </summary>
        Task<T> GetAsync<T>(string url, object parameters = null, bool processChildrenParameters = false) where T : new();

        Task<byte[]> GetAsync(string url, object parameters = null);

        Task<T> PostAsync<T>(string url, object data, object headers = null) where T : new();

        Task PostAsync(string url, object data);

        /// <summary>
        /// Same shape as the typed PostAsync, but with no headers argument.
        /// </summary>
        Task<T> PostAsyncWithNewClient<T>(string url, object data) where T : new();
    }
}
