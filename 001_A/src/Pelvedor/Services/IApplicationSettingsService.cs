using System;
using System.Collections.Generic;
using Android.Webkit;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
    /// <summary>
    /// Insterface for the settingsservice
    /// </summary>
    internal partial interface IApplicationSettingsService
    {
        /// <summary>
        /// Checks if there's a pending authentictaion.
        /// </summary>
        /// <returns><c>true</c> if there is a pending authentication; otherwise <c>false</c></returns>
        bool HasPendingAuthentication();

        /// <summary>
        /// Checks if the user is authorized.
        /// </summary>
        /// <returns>A value indicating if the user is authorized</returns>
        bool IsUserAuthorized();

        /// <summary>
        /// Gets the settings for the application identified by the drawing number.
        /// </summary>
        /// <param name="applicationItem">Application item for which settings are loaded.</param>
        /// <returns>Dictionary with the key-value pairs of settings for the specified application.</returns>
        Dictionary<string, object> GetSettingsForApplicationItem(ApplicationItem applicationItem);

        /// <summary>
        /// Loads a value from the settings dictionary.
        /// </summary>
        /// <param name="key">The key used to identify the value.</param>
        /// <param name="defaultValue">The default value used if the specified key does not exist.</param>
        /// <returns>The deserialized value or the specified default value.</returns>
        /// <remarks>The settings are loaded based on the currently active application item.</remarks>
        object LoadValue(string key, object defaultValue);

        /// <summary>
        /// Loads a value from the settings dictionary.
        /// </summary>
        /// <param name="key">The key used to identify the value.</param>
        /// <param name="defaultValue">The default value used if the specified key does not exist.</param>
        /// <param name="relatedApplicationItem">The application item, which is related to the setting to be loaded.</param>
        /// <returns>The deserialized value or the specified default value.</returns>
        /// <remarks>The settings are loaded based on the specified application item or if not specified the currently active application item.</remarks>
        object LoadValue(string key, object defaultValue, ApplicationItem relatedApplicationItem);

        /// <summary>
        /// Loads a value from the settings dictionary.
        /// </summary>
        /// <param name="key">The key used to identify the value.</param>
        /// <param name="defaultValue">The default value used if the specified key does not exist.</param>
        /// <param name="relatedApplicationItem">The application item, which is related to the setting to be loaded.</param>
        /// <param name="crypto">The encryption used for the stored value.</param>
        /// <returns>The deserialized value or the specified default value.</returns>
        object LoadValue(string key, object defaultValue, ApplicationItem relatedApplicationItem, CoffeeEncryption crypto);


        /// <summary>
        /// Loads application user
        /// </summary>
        /// <returns>Returns <see cref="ApplicationUser"></see> instance contains user information, return <c>null</c> if no PelvedorUserAccount has been previousely logged in.</returns>
        ApplicationUser LoadApplicationUser();
        
        /// <summary>
        /// Loads application user
        /// </summary>
        /// <param name="applicationUserId">Application user</param>
        ApplicationUser LoadApplicationUser(Guid applicationUserId);

        /// <summary>
        /// Loads the settings for the current application.
        /// </summary>
        Dictionary<String, AMUserSetting> LoadSettingsForCurrentApplication();
        
        /// <summary>
        /// Resets to the default settings.
        /// </summary>
        void Reset();

        /// <summary>
        /// Resets the pending authentication state.
        /// </summary>
        void ResetPendingAuthentication();

        /// <summary>
        /// Saves the settings for the current application.
        /// </summary>
        void SaveSettingsForCurrentApplication();

        /// <summary>
        /// Saves a values to the settings dictionary.
        /// </summary>
        /// <param name="key">The key used to identify the value.</param>
        /// <param name="value">The value to be saved.</param>
        /// <remarks>The settings are loaded based on the currently active application item.</remarks>
        void SaveValue(string key, object value);

        /// <summary>
        /// Saves a values to the settings dictionary.
        /// </summary>
        /// <param name="key">The key used to identify the value.</param>
        /// <param name="value">The value to be saved.</param>
        /// <param name="relatedApplicationItem">The application item, which is related to the setting to be loaded.</param>
        /// <remarks>The settings are loaded based on the specified application item or if not specified the currently active application item.</remarks>
        void SaveValue(string key, object value, ApplicationItem relatedApplicationItem);

        /// <summary>
        /// Saves a values to the settings dictionary.
        /// </summary>
        /// <param name="key">The key used to identify the value.</param>
        /// <param name="value">The value to be saved.</param>
        /// <param name="relatedApplicationItem">The application item, which is related to the setting to be saved.</param>
        /// <param name="crypto">The encryption used for the stored value.</param>
        void SaveValue(string key, object value, ApplicationItem relatedApplicationItem, CoffeeEncryption crypto);

        /// <summary>
        /// Saves application user
        /// </summary>
        void SaveApplicationUser(ApplicationUser instance);
    }
}
