using IsUtils;
using Xunit;

namespace Qlm.Tests
{
    /// <summary>The three-state flag of part 005 (IsUtils.IsBool), compared with a missing value.</summary>
    public class IsBoolTests
    {
        [Fact]
        public void ComparingWithNullGivesAnAnswer()
        {
            IsBool missing = null;
            Assert.True(missing == null);
            Assert.False(IsBool.IsTrue == missing);
            Assert.True(IsBool.IsFalse != null);
            Assert.True(IsBool.IsTrue == new IsBool(1));
        }
    }
}
