/*
 * Turns a list of connection shapes into an open path geometry, drawing a straight line to each
 * point and, when the user setting for jump-overs is on, small arcs at Arc points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using static MeldaRo.ProjectConfiguration.LogicConfiguration.PortSubConnection;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Tools.Converters
{
    internal sealed class PointsToPathConverter : IValueConverter
    {
        #region IValueConverter members - methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var points = (List<Shape>)value;
            var result = new PathGeometry();
            var segmentCollection = new List<PathSegment>();

            // With fewer than two shapes the result is an empty PathGeometry with no figures.
            if (points != null && points.Count > 1)
            {
                var lastShape = points.First();

                foreach (var shape in points.Skip(1))
                {
                    // Only add Arc segments if the drawing functionality is enabled in the settings
                    if (shape is Arc && UserConfiguration.Instance.UseJumpOversForConnections)
                    {
                        // This is the vector from the previous shape's point to this one; its sign
                        // decides the sweep direction.
                        var midPoint = Point.Subtract(shape.Point, lastShape.Point);

                        // Positive X or Y gives clockwise: from (10,5) to an arc at (12,5) the
                        // vector is (2,0), clockwise; to (8,5) it is (-2,0), counterclockwise.
                        var direction = (midPoint.X > 0 || midPoint.Y > 0)
                            ? SweepDirection.Clockwise
                            : SweepDirection.Counterclockwise;

                        segmentCollection.Add(
                            new ArcSegment
                            {
                                Point = shape.Point,
                                Size = new Size(1, 1),
                                SweepDirection = direction,
                            });
                    }
                    else
                    {
                        // Straight lines are always drawn
                        segmentCollection.Add(
                            new LineSegment
                            {
                                Point = shape.Point,
                            });
                    }
                    lastShape = shape;
                }

                // The figure starts at the first shape's point and is not closed, so the last
                // point is not joined back to the first.
                var figure = new PathFigure(points.First().Point, segmentCollection, false);

                result.Figures.Add(figure);
            }

            return result;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // No round trip.
            return null;
        }

        #endregion
    }
}
