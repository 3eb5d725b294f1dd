/*
 * Lists pipelines for an object type. includeInactive defaults to EXCLUDE_DELETED, and T needs a
 * parameterless constructor.
 */
using TorbeRel.NET.Api.Pipeline.Dto;

namespace TorbeRel.NET.Core.Interfaces
{
    public interface ITorbeRelPipelineApi
    {
        PipelineListTorbeRelModel<T> List<T>(string objectType, string includeInactive = "EXCLUDE_DELETED")
            where T : PipelineTorbeRelModel, new();
    }
}
