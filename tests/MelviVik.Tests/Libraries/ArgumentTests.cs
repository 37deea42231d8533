/*
 * Checks that Argument<T> hands back its constructor value through the IArgument<T> interface, for
 * both a value type and a reference type.
 */
using MelviVik.Revit.ExcelReader.Utils;
using Xunit;

namespace MelviVik.Tests.Libraries
{
    public class ArgumentTests
    {
        [Fact]
        public void Argument_GivesItsValueThroughIArgument()
        {
            IArgument<int> number = new Argument<int>(5);
            IArgument<string> text = new Argument<string>("five");

            Assert.Equal(5, number.Value);
            Assert.Equal("five", text.Value);
        }
    }
}
