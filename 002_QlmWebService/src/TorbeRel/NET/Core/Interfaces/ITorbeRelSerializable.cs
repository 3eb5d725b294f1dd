/*
 * Two-way conversion with entity T; ToTorbeRelDataEntity takes it by ref, so it may replace the
 * caller's entity.
 */
namespace TorbeRel.NET.Core.Interfaces
{
    public interface ITorbeRelSerializable<T> : ITorbeRelModel
    {
        void ToTorbeRelDataEntity(ref T dataEntity);

        void FromTorbeRelDataEntity(T torberelData);
    }
}
