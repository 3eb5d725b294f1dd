/*
 * Typed results live in one contract and the hasMore flag in a separate non-generic one. Their
 * DataMember names are results and hasMore.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TorbeRel.NET.Core.Interfaces
{
    public interface ISearchResults<T> where T : ITorbeRelModel
    {
        [DataMember(Name = "results")]
        IList<T> Results { get; set; }
    }

    public interface ISearchResults
    {
        [DataMember(Name = "hasMore")]
        bool MoreResultsAvailable { get; set; }

    }

}
