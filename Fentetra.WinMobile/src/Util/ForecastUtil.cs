/*
 * Draws a forecast as a table onto a Graphics surface: each forecast series becomes one row, made
 * of a bold title cell followed by square value cells. RenderForecast chains the row renderers and
 * passes each one the rectangle returned by the previous row, so the next row starts at that
 * rectangle's top plus its height. A row whose dictionary is null or empty draws nothing and hands
 * the rectangle back unchanged, so the next row takes its place. Numeric cells get a background
 * colour from a ColourUtil scale chosen by ForecastItem, and direction rows draw one GIF per
 * value. Every row stops adding cells near the right edge of the screen width.
 */
using System;
using System.Collections.Generic;
using Fentetra.Domain;
using System.Drawing;
using Fentetra.Service.Util;
using System.Globalization;
using Fentetra.WinMobile.TouchGui;

namespace Fentetra.WinMobile.Util
{
    public class ForecastUtil
    {
        #region [ Constants ]

        /// <summary>
        /// Cell size in pixels. The hard-coded +20 text offsets below are half of this, so changing
        /// it moves text off-centre.
        /// </summary>
        private const int cellDimension = 40;
        private const float fontSize = 7.75f;
        private const float titleFontSize = 6.75f;
        private const string font = "Segoe UI";
        private const int titleSizeFactor = 3;

        /// <summary>
        /// Selects the colour scale in GetBackgroundColor. Members without a case there, such as
        /// SignificantWaveHeight and PeakWavePeriod, always get a white background.
        /// </summary>
        private enum ForecastItem
        {
            WindSpeed,
            WindDirection,
            WindDirectionName,
            WindDirectionArrow,
            SignificantWaveHeight,
            PeakWavePeriod,
            WindGusts,
            Temperature,
            WindChill,
            CloudCoverHigh,
            CloudCoverMid,
            CloudCoverLow,
            TotalCoudCover,
            Precipitation,
            Precipitation1
        }

        #endregion

        /// <summary>
        /// Starts from a zero-height rectangle so the first row is drawn exactly at y. Returns the
        /// rectangle of the last cell drawn, or that zero-size rectangle if every series is empty.
        /// </summary>
        public static Rectangle RenderForecast(Graphics g, Forecast forecast, int x, int y,  int screenWidth)
        {
            int xStart = x;
            Rectangle r = new Rectangle(x, y, 0, 0);

            // The two header rows use the uncoloured string overload. The first is titled with the
            // model name, and the second with the init date formatted as day.month.year in
            // invariant culture.
            r = RenderItems(g, r, xStart, forecast.DayDate, forecast.model_name, screenWidth);
            r = RenderItems(g, r, xStart, forecast.Hour, forecast.initdate.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture), screenWidth);
            r = RenderItems(g, r, xStart, forecast.Windspeed, ForecastItem.WindSpeed, "Wind Speed (knots)", screenWidth);
            r = RenderItems(g, r, xStart, forecast.Gusts, ForecastItem.WindGusts, "Gusts (knots)", screenWidth);
            // Direction rows hold names rather than numbers and are drawn as images.
            r = RenderImageItems(g, r, xStart, forecast.WindDirectionName, "Wind Direction", screenWidth);
            r = RenderItems(g, r, xStart, forecast.Temperature, ForecastItem.Temperature, "Temperature (C)", screenWidth);
            r = RenderItems(g, r, xStart, forecast.SignificantWaveHeight, ForecastItem.SignificantWaveHeight, "Wave Height (m)", screenWidth);
            r = RenderImageItems(g, r, xStart, forecast.WaveDirectionName, "Wave Direction", screenWidth);
            r = RenderItems(g, r, xStart, forecast.PeakWavePeriod, ForecastItem.PeakWavePeriod, "Wave Period (sec)", screenWidth);
            r = RenderItems(g, r, xStart, forecast.HighCloudCover, ForecastItem.CloudCoverHigh, "Cloud (High)", screenWidth);
            r = RenderItems(g, r, xStart, forecast.MiddleCloudCover, ForecastItem.CloudCoverMid, "Cloud (Medium)", screenWidth);
            r = RenderItems(g, r, xStart, forecast.LowCloudCover, ForecastItem.CloudCoverLow, "Cloud (Low)", screenWidth);
            r = RenderItems(g, r, xStart, forecast.TotalCloudCover, ForecastItem.TotalCoudCover, "Cloud Cover (%)", screenWidth);
            // Both rain rows use the same precipitation colour scale, whatever their time span.
            r = RenderItems(g, r, xStart, forecast.PrecipitationLast1Hour, ForecastItem.Precipitation, "Rain (mm/1h)", screenWidth);
            r = RenderItems(g, r, xStart, forecast.PrecipitationLast3Hour, ForecastItem.Precipitation, "Rain (mm/3h)", screenWidth);

            return r;
        }

        #region [ Private methods ]
        /// <summary>
        /// Plain text row where every value cell is white. Returns the last value cell, or the
        /// incoming rectangle untouched when there are no items.
        /// </summary>
        private static Rectangle RenderItems(Graphics g, Rectangle rectangle, int xStart, Dictionary<string, string> items, string title, int maxWidth)
        {
            if (items != null && items.Count > 0)
            {
                int curX = xStart;
                // The last cell and the title of every row share one y and a height of
                // cellDimension, so this gives the bottom of the previous row.
                int curY = rectangle.Location.Y + rectangle.Height; // Top = Top + Old Height

                // Title
                Rectangle r = DrawTableRowTitle(g, title, curX, curY, cellDimension * 4, cellDimension, FontStyle.Bold);
                // The title is 4 × 40 + 5 = 165 pixels wide, so the first value cell starts at
                // xStart + 165.
                curX = r.X + r.Width; // Left old Left + Width 1st cell
                curY = r.Location.Y; 

                foreach (var item in items)
                {
                    rectangle = DrawTableRowCell(g, item.Value, curX, curY, Color.White);
                    curX = rectangle.X + rectangle.Width;
                    curY = rectangle.Location.Y;
                    // The check runs after a cell is drawn, so the first cell is always drawn. A
                    // later cell is drawn only when its left edge is at most maxWidth − 40.
                    // Example with xStart 0 and maxWidth 480: cells start at 165, 205 … 405, the
                    // last one ends at 445, and 445 > 440 stops the row after 7 cells.
                    if (curX > maxWidth - cellDimension)
                    {
                        break;
                    }
                }
            }

            return rectangle;
        }

        /// <summary>
        /// Numeric row: the text shows the rounded whole number, while the colour uses the
        /// unrounded value.
        /// </summary>
        private static Rectangle RenderItems(Graphics g, Rectangle rectangle, int xStart, Dictionary<string, double> items, ForecastItem forecastItem, string title, int maxWidth)
        {
            if (items != null && items.Count > 0)
            {
                int curX = xStart;
                int curY = rectangle.Location.Y + rectangle.Height; // Top = Top + Old Height

                // Title
                Rectangle r = DrawTableRowTitle(g, title, curX, curY, cellDimension * 4, cellDimension, FontStyle.Bold);
                curX = r.X + r.Width; // Left old Left + Width 1st cell
                curY = r.Location.Y;

                foreach (var item in items)
                {
                    // Math.Round rounds halves to even by default, so 2.5 shows as 2 and 3.5 as 4.
                    // A value outside the int range, or NaN, throws when it is converted.
                    rectangle = DrawTableRowCell(g, Convert.ToInt32(Math.Round(item.Value), CultureInfo.InvariantCulture), curX, curY, GetBackgroundColor(item.Value, forecastItem));
                    curX = rectangle.X + rectangle.Width;
                    curY = rectangle.Location.Y;
                    if (curX > maxWidth - cellDimension )
                    {
                        break;
                    }
                }
            }

            return rectangle;
        }

        private static Rectangle RenderItems(Graphics g, Rectangle rectangle, int xStart, Dictionary<string, string> items, ForecastItem forecastItem, string title, int maxWidth)
        {
            if (items != null && items.Count > 0)
            {
                int curX = xStart;
                int curY = rectangle.Location.Y + rectangle.Height; // Top = Top + Old Height

                // Title
                Rectangle r = DrawTableRowTitle(g, title, curX, curY, cellDimension * 4, cellDimension, FontStyle.Bold);
                curX = r.X + r.Width; // Left old Left + Width 1st cell
                curY = r.Location.Y; 

                foreach (var item in items)
                {
                    rectangle = DrawTableRowCell(g, (item.Value == "0" ? "" : item.Value), curX, curY, (string.IsNullOrEmpty(item.Value) ? Color.White : GetBackgroundColor(Convert.ToDouble(item.Value, CultureInfo.InvariantCulture), forecastItem)));
                    curX = rectangle.X + rectangle.Width;
                    curY = rectangle.Location.Y;
                    if (curX > maxWidth - cellDimension )
                    {
                        break;
                    }
                }
            }

            return rectangle;
        }

        /// <summary>
        /// Each value is used as an image name. Titles and wrapping follow the same rules as the
        /// text rows.
        /// </summary>
        private static Rectangle RenderImageItems(Graphics g, Rectangle rectangle, int xStart, Dictionary<string, string> items, string title, int maxWidth)
        {
            if (items != null && items.Count > 0)
            {
                int curX = xStart;
                int curY = rectangle.Location.Y + rectangle.Height; // Top = Top + Old Height
                
                // Title
                Rectangle r = DrawTableRowTitle(g, title, curX, curY, cellDimension * 4, cellDimension, FontStyle.Bold);
                curX = r.X + r.Width; // Left old Left + Width 1st cell
                curY = r.Location.Y;

                foreach (var item in items)
                {
                    rectangle = DrawTableRowImage(g, item.Value, curX, curY);
                    curX = rectangle.X + rectangle.Width;
                    curY = rectangle.Location.Y;
                    if (curX > maxWidth - cellDimension)
                    {
                        break;
                    }
                }
            }

            return rectangle;
        }

        /// <summary>
        /// Formats the integer and draws it through the string overload.
        /// </summary>
        private static Rectangle DrawTableRowCell(Graphics g, int value, int x, int y, Color bgColor)
        {
            return DrawTableRowCell(g, value.ToString(), x, y, bgColor);
        }

        /// <summary>
        /// The border covers the full 40-pixel square, and the fill is inset by one pixel so the
        /// border stays visible. The returned outer rectangle makes the next cell start at x + 40,
        /// so neighbouring cells share a border line.
        /// </summary>
        private static Rectangle DrawTableRowCell(Graphics g, string value, int x, int y, Color bgColor)
        {
            Pen p = new Pen(Color.Black);
            Rectangle r = new Rectangle(x, y, cellDimension, cellDimension);
            g.DrawRectangle(p, r);

            Brush b = new SolidBrush(bgColor);
            Rectangle t = new Rectangle(x + 1, y + 1, cellDimension - 1, cellDimension - 1);
            g.FillRectangle(b, t);

            // Agregar StringFormat para centrar el texto
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;

            Font f = new Font(font, fontSize, FontStyle.Regular);
            Brush textBrush = new SolidBrush(Color.Black);
            // Because the StringFormat centres on both axes, the point (x + 20, y + 20) is the
            // centre of the cell rather than its top-left corner.
            g.DrawString(value, f, textBrush, x + 20, y + 20, stringFormat); // offset ajust for TSTE_450

            // Released at once, as this runs for each cell.
            p.Dispose();
            b.Dispose();
            stringFormat.Dispose();
            f.Dispose();
            textBrush.Dispose();

            return r;
        }

        /// <summary>
        /// Adds 5 pixels to the requested width and returns the widened rectangle, so callers
        /// advance by w + 5. NoWrap keeps a long title on one line, so it can run past the cell
        /// instead of wrapping.
        /// </summary>
        public static Rectangle DrawTableRowTitle(Graphics g, string value, int x, int y, int w, int h, FontStyle fontStyle)
        {
            w = w + 5; // for a narowwer screen

            Pen p = new Pen(Color.Black);
            Rectangle r = new Rectangle(x, y, w, h);
            g.DrawRectangle(p, r);

            Brush b = new SolidBrush(Color.WhiteSmoke);
            Rectangle t = new Rectangle(x + 1, y + 1, w - 1, h - 1);
            g.FillRectangle(b, t);

            // Agregar StringFormat para centrar el texto
            StringFormat stringFormat = new StringFormat(StringFormatFlags.NoWrap);
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;
            Font f = new Font(font, titleFontSize, fontStyle);
            Brush textBrush = new SolidBrush(Color.Black);
            // Integer division puts the text centre at r.X + 82 for a 165-pixel title. The fixed y
            // + 20 centres the text vertically only when h is 40.
            g.DrawString(value, f, textBrush, r.Location.X + r.Width/2, y + 20, stringFormat);

            p.Dispose();
            b.Dispose();
            stringFormat.Dispose();
            f.Dispose();
            textBrush.Dispose();

            return r;
        }

        /// <summary>
        /// Loads "&lt;value&gt;.gif" scaled to the cell size. If no image comes back, it draws the
        /// value as text in a title-style cell instead.
        /// </summary>
        private static Rectangle DrawTableRowImage(Graphics g, string windDirection, int x, int y)
        {
            Rectangle r = new Rectangle(x, y, cellDimension, cellDimension);
            Image i = Common.Instance.LoadBitmap(windDirection + ".gif", cellDimension, cellDimension);
            if (i != null)
            {
                g.FillRectangle(Brushes.White, r);
                // The image goes into a 28 × 28 area starting 5 pixels in. The border is drawn
                // afterwards so it stays on top of the image.
                g.DrawImage(i, new Rectangle(r.X+5, r.Y+5, r.Width - 12, r.Height - 12), new Rectangle(0, 0, i.Width, i.Height), GraphicsUnit.Pixel);
                g.DrawRectangle(Pens.Black, r);
                i.Dispose();
            }
            else
            {
                DrawTableRowTitle(g, windDirection, x, y, cellDimension, cellDimension, FontStyle.Regular);
            }

            return r;
        }

        /// <summary>
        /// Converts the hex colour string from the matching ColourUtil scale. Wind speed, gusts,
        /// wind direction and wind chill all use the wind scale, and any item without a case is
        /// white.
        /// </summary>
        private static Color GetBackgroundColor(double value, ForecastItem forecastItem)
        {
            Color color;

            switch (forecastItem)
            {
                case ForecastItem.WindSpeed:
                case ForecastItem.WindGusts:
                    color = ColourUtil.HexStringToColor(ColourUtil.GetRGBWind(value));
                    break;
                case ForecastItem.WindDirection:
                    color = ColourUtil.HexStringToColor(ColourUtil.GetRGBWind(value));
                    break;
                case ForecastItem.WindChill:
                    color = ColourUtil.HexStringToColor(ColourUtil.GetRGBWind(value));
                    break;
                case ForecastItem.Temperature:

                    color = ColourUtil.HexStringToColor(ColourUtil.GetRGBTemp(value));
                    break;
                case ForecastItem.Precipitation:
                case ForecastItem.Precipitation1:
                    color = ColourUtil.HexStringToColor(ColourUtil.GetRGBPrecip(value));
                    break;
                case ForecastItem.CloudCoverHigh:
                case ForecastItem.CloudCoverMid:
                case ForecastItem.CloudCoverLow:
                case ForecastItem.TotalCoudCover:
                    color = ColourUtil.HexStringToColor(ColourUtil.GetRGBCloud(value));
                    break;
                default:
                    color = Color.White;
                    break;
            }

            return color;
        }
        #endregion
    }
}
