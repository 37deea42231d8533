/*
 * Declares an enum with three regression kinds: linear, logarithmic and power.
 */
namespace MelviVik.Utilities.Regression
{
    public enum RegressionType { Linear, Logarithmic, Power }
}
