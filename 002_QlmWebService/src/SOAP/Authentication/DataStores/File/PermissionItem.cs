/*
 * Holds one service's permission entry: a service name plus allowed and denied operation names,
 * with the two lists fixed at construction.
 */
using System.Collections.Generic;

namespace SOAP.Authentication.DataStores.File
{
    public class PermissionItem
    {
        private string service;
        private readonly IEnumerable<string> allowedOperations;
        private readonly IEnumerable<string> deniedOperations;

        public PermissionItem(string service, IEnumerable<string> allowedOperations, IEnumerable<string> deniedOperations)
        {
            // Only the case where both lists are null is rejected, so one list may still be null
            // and readers of either property must allow for that.
            if (allowedOperations == null && deniedOperations == null)
            {
                throw new System.InvalidOperationException("At least one of allowedOperations or deniedOperations must be specified.");
            }

            Service = service;
            this.allowedOperations = allowedOperations;
            this.deniedOperations = deniedOperations;
        }

        /// <summary>
        /// Service stays writable after construction, unlike the two operation lists.
        /// </summary>
        public string Service
        {
            get { return service; }
            set { service = value; }
        }

        public IEnumerable<string> AllowedOperations => allowedOperations;

        public IEnumerable<string> DeniedOperations => deniedOperations;
    }
}
