/*
 * Checks that CncCommandInfo raises PropertyChanged with each property's name when that property
 * is set, so a bound view refreshes.
 */
using System.Collections.Generic;
using MelviVik.ElementExtentions.StorageClasses.CNC.DataClasses;
using Xunit;

namespace MelviVik.Tests.Libraries
{
    public class CncCommandInfoTests
    {
        [Fact]
        public void CncCommandInfo_TellsABoundViewOfEachValueSet()
        {
            var step = new CncCommandInfo(default(CncCommand), "G1", 10, 200, 0.5);
            var changed = new List<string>();
            step.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // This value equals the constructed one, yet a notification is still expected, so the
            // setters notify without comparing.
            step.Command = default(CncCommand);
            step.CommandCode = "G2";
            step.DimensionFromStartEnd = 5;
            step.CommandTolerance = 0.1;
            step.CommandLength = 250;

            // The names must arrive in the order the setters ran.
            Assert.Equal(new[] { "Command", "CommandCode", "DimensionFromStartEnd", "CommandTolerance", "CommandLength" }, changed);
        }
    }
}
