/*
 * Holds an immutable pair of optional ceiling and floor values, made only through Empty or the
 * nested builder, whose setters can be chained before Build.
 */
using System;

public class WaterfallConfiguration
{
    private readonly Double? ceiling;
    private readonly Double? floor;

    public Double? Ceiling => ceiling;
    public Double? Floor => floor;

    private WaterfallConfiguration(Double? ceiling, Double? floor)
    {
        this.ceiling = ceiling;
        this.floor = floor;
    }

    public static WaterfallConfigurationBuilder Builder()
    {
        return new WaterfallConfigurationBuilder();
    }

    public static WaterfallConfiguration Empty()
    {
        // Uses NaN rather than null, so both values report HasValue even though neither is a
        // usable number.
        return new WaterfallConfiguration(Double.NaN, Double.NaN);
    }

    public class WaterfallConfigurationBuilder
    {
        private Double? ceiling;
        private Double? floor;

        internal WaterfallConfigurationBuilder()
        {
        }

        public WaterfallConfigurationBuilder SetCeiling(Double ceiling)
        {
            this.ceiling = ceiling;
            return this;
        }

        public WaterfallConfigurationBuilder SetFloor(Double floor)
        {
            this.floor = floor;
            return this;
        }

        /// <summary>
        /// Any limit never set stays null here, unlike Empty.
        /// </summary>
        public WaterfallConfiguration Build()
        {
            return new WaterfallConfiguration(ceiling, floor);
        }
    }
}
