/*
 * Clamps a value into the range min to max; if min exceeds max, the result is max.
 */
using System;

namespace Renlevel.Mobile.Maui.Helpers;

public static class DoubleExtensions
{
    public static double Clamp(this double self, double min, double max) =>
             Math.Min(max, Math.Max(self, min));
}
