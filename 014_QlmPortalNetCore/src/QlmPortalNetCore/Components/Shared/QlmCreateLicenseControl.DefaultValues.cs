#nullable enable
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;
using QlmLicenseLib;
using QlmPortalNetCore.Services;
using EventType = QlmServerUtils.QlmApp.EventType;

namespace QlmPortalNetCore.Components.Shared
{
    public partial class QlmCreateLicenseControl : ComponentBase
    {
        /// <summary>
        /// Serializes a collection of objects into a JSON-formatted string.
        /// </summary>
        /// <remarks>If the input list is null or empty, the method returns <see langword="false"/> and
        /// sets <paramref name="jsonString"/> to an empty string.</remarks>
        /// <param name="values">The list of objects to serialize. Each object should be serializable for best results.</param>
        /// <param name="jsonString">When the method returns, contains the JSON string representation of the specified list, or an
        /// empty string if serialization fails.</param>
        /// <returns>True if serialization succeeds and produces a non-null JSON string; otherwise, false.</returns>
        private bool TrySerializeValues(List<object>? values, out string jsonString)
        {
            bool retVal = false;
            jsonString = string.Empty;

            if (values == null || values.Count == 0)
            {
                WriteEvent("[ConvertListToJson]", (int)LogReturnValue.UnknownError, EventType.ERROR, "List object", "ConvertListToJson", "Input parameter is null or empty.");
                return false;
            }

            // A single null element rejects the whole list, so a stored array never holds nulls.
            foreach (var value in values)
            {
                if (value == null)
                {
                    WriteEvent("[ConvertListToJson]", (int)LogReturnValue.Fail, EventType.ERROR, "List object", "ConvertListToJson", "Input value cannot contain null elements.");
                    return false;
                }
            }

            try
            {
                // For { "Standard", 3 } this produces ["Standard",3], the array form that
                // TryDeserializeValues expects.
                jsonString = JsonConvert.SerializeObject(values);
                retVal = true;
            }
            catch (JsonSerializationException ex)
            {
                WriteEvent("[ConvertListToJson]", (int)LogReturnValue.GeneralException, EventType.ERROR, "List object", "ConvertListToJson", $"JSON Serialization Failed: {ex.Message}");
            }

            return retVal;
        }

        /// <summary>
        /// Retrieves the default properties from the user profile.
        /// </summary>
        /// <remarks>If the user profile or its encoded properties are unavailable or cannot be parsed,
        /// the method returns null.</remarks>
        /// <returns>A list containing the default category and index if available; otherwise, null.</returns>
        private List<object>? LoadDefaultLicenseValues()
        {
            List<object>? values = null;
            List<object>? profileProperties = null;
            int indexSelected;

            try
            {
                // Do not attempt to de-serialize a profile that does not contain an default license properties value
                if(string.IsNullOrEmpty(PortalSession?.UserProfile?.DefaultCreateLicenseKeyProperties))
                {
                    profileProperties = null;
                    return profileProperties;
                }

                // The return value is not checked here; values stays null on any failure, and the
                // check below handles that.
                TryDeserializeValues(PortalSession?.UserProfile?.DefaultCreateLicenseKeyProperties, out values);

                //values object contains last selected license category and index
                if (values != null && values.Count > (int)CreateLicenseProfileProperties.Index)
                {
                    // The index is reparsed from its text form, so a boxed int and a numeric JSON
                    // token both parse the same way.
                    indexSelected = int.Parse(values[(int)CreateLicenseProfileProperties.Index].ToString());
                    // The result always holds the category first and the index second, matching
                    // the enum positions.
                    profileProperties = new List<object> { values[(int)CreateLicenseProfileProperties.Category], indexSelected };
                }
            }
            catch (Exception ex)
            {
                //Do nothing.
            }
      
            // This is null when the profile has no saved value, the JSON cannot be read, or it
            // holds too few elements.
            return profileProperties;
        }


        /// <summary>
        /// Converts a JSON-formatted string into a list of dynamic values.
        /// </summary>
        /// <remarks>If the input string is null, empty, or does not represent a valid JSON array, the
        /// method returns <see langword="false"/> and <paramref name="values"/> remains <see langword="null"/>.</remarks>
        /// <param name="input">The JSON string to convert. Must be a non-empty string representing a JSON array.</param>
        /// <param name="values">When the method returns, contains the deserialized list of values if the conversion succeeds; otherwise,
        /// <see langword="null"/>.</param>
        /// <returns>True if the deserialization succeeds; otherwise, false.</returns>
        private bool TryDeserializeValues(string? input, out List<object>? values)
        {
            bool retVal = false;
            string str;
            string message;
            values = null;

            try
            {
                // Null or empty input returns false without logging, and values stays null.
                if(!string.IsNullOrEmpty(input))
                {
                    string trimValue = input.Trim();
                    // The trimmed text is only checked for a leading bracket; the untrimmed input
                    // is what gets deserialized. Non-array text returns false without logging.
                    if (trimValue.StartsWith("["))
                    {
                        // Attempt deserialization
                        List<object>? deserializedList = JsonConvert.DeserializeObject<List<object>>(input);

                        // Fewer than two elements is logged and returns false with values left
                        // null, so both Category and Index positions exist on success.
                        if (deserializedList != null && deserializedList.Count > 1)
                        {
                            // A non-numeric index makes int.Parse throw, which is not a
                            // JsonException and so reaches the caller. Example: ["Standard","3"]
                            // yields { "Standard", 3 }.
                            int indexSelected = int.Parse(deserializedList[(int)CreateLicenseProfileProperties.Index].ToString());
                            str = deserializedList[(int)CreateLicenseProfileProperties.Category].ToString();
                            values = new List<object> { str, indexSelected };
                            retVal = true;
                        }
                        else
                        {
                            if (deserializedList == null)
                            {
                                WriteEvent("[ConvertJsonToList]", (int)LogReturnValue.UnknownError, EventType.ERROR, "JSON string", "ConvertJsonToList", "Deserialized JSON content has no value.");
                                return false;
                            }
                            else
                            {
                                message = $"Deserialized JSON content has {deserializedList.Count} elements. It is expecting at least two elements.";
                                WriteEvent("[ConvertJsonToList]", (int)LogReturnValue.UnknownError, EventType.ERROR, "JSON string", "ConvertJsonToList", message);
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (JsonException ex)
            {
                WriteEvent("[ConvertJsonToList]", (int)LogReturnValue.GeneralException, EventType.ERROR, "JSON string", "ConvertJsonToList", "JSON De-Serialization Failed: " + ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Returns the specified id, or a value composed of the category and name if the id is empty.
        /// </summary>
        /// <returns>The id if it has a value; otherwise, the category and name joined together.</returns>
        private static string? ComposeLicenseId(string? id, string? category, string? name)
        {
            // An id made only of whitespace counts as missing.
            if (!string.IsNullOrWhiteSpace(id))
            {
                return id;
            }
            // Category "Pro" and name "Key" give "Pro_Key"; null parts become empty, so both null
            // give "_".
            return $"{category}_{name}";
        }


        /// <summary>
        /// Shows the create customer section.
        /// </summary>
        private void ShowCreateCustomer()
        {
            IsCreateCustomerVisible = true;
            StateHasChanged();
        }

        /// <summary>
        /// Reloads the emails and selects the newly created customer's email.
        /// </summary>
        /// <param name="createdEmail">The email of the created customer.</param>
        private void OnCustomerCreated(string createdEmail)
        {
            // A blank email leaves the list and the model unchanged.
            if (!string.IsNullOrWhiteSpace(createdEmail))
            {
                // Turning this off makes LoadEmails fetch the full list, so the new email is
                // included; it is switched back on right after.
                PortalSession.OptimizeEmailLoading = false;
                LoadEmails();

                // Make the dropdown always load for the next time they create
                WriteEvent("[NotifyCreated]", (int)LogReturnValue.Success, EventType.INFORMATION, this.ToString(), "CreateCustomerCompleted", $"Customer create completed for customer with email: {createdEmail}");
                PortalSession.OptimizeEmailLoading = true;
                // This is set after the reload so the selected value is present in the refreshed
                // list.
                Model.Email = createdEmail; // Set the email to the newly created one.

                StateHasChanged();
            }
        }

    }
}
