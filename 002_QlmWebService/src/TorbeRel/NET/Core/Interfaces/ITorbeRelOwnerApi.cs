/*
 * Fetches owners in one call, with no paging or filter arguments.
 */
using TorbeRel.NET.Api.Owner.Dto;

namespace TorbeRel.NET.Core.Interfaces
{
    public interface ITorbeRelOwnerApi
    {
        OwnerListTorbeRelModel<T> GetAll<T>() where T : OwnerTorbeRelModel;
    }
}
