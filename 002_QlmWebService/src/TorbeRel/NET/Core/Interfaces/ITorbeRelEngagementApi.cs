/*
 * Engagements are keyed by long IDs. They can be listed (all, recent, or those tied to an object
 * given by ID and type), fetched, created, updated, deleted and associated with an object.
 */
using TorbeRel.NET.Api.Engagement;
using TorbeRel.NET.Api.Engagement.Dto;

namespace TorbeRel.NET.Core.Interfaces
{
    /// <summary>
    /// Engagement operations; every list call is generic over a model derived from
    /// EngagementTorbeRelModel, and opts may be omitted.
    /// </summary>
    public interface ITorbeRelEngagementApi
    {
        EngagementListTorbeRelModel<T> List<T>(EngagementListRequestOptions opts = null)
            where T : EngagementTorbeRelModel;

        EngagementListTorbeRelModel<T> ListRecent<T>(EngagementListRequestOptions opts = null)
            where T : EngagementTorbeRelModel;

        EngagementListTorbeRelModel<T> ListAssociated<T>(long objectId, string objectType,
            EngagementListRequestOptions opts = null) where T : EngagementTorbeRelModel;

        EngagementTorbeRelModel GetById(long engagementId);

        EngagementTorbeRelModel Create(EngagementTorbeRelModel entity);

        void Update(EngagementTorbeRelModel entity);

        /// <summary>
        /// The parameter order here is engagementId, objectType, objectId, whereas ListAssociated
        /// takes objectId before objectType. Positional callers must match each signature.
        /// </summary>
        void Associate(long engagementId, string objectType, long objectId);
        void Delete(long engagementId);
    }
}
