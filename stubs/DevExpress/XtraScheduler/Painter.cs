// Stand-in for the DevExpress WinForms controls, which no package registry serves: the scheduler's
// plain painting with System.Drawing, written from Quest.JobManagement.UI's callers.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraScheduler.Drawing.Native
{
    /// <summary>
    /// Paints a layout: cells, day headers, time ruler, appointments, resource headers, separators, each
    /// custom-draw event first (its Handled leaves the own drawing out).
    /// </summary>
    public static class SchedulerPainter
    {
        /// <summary>
        /// Lines and selected cells use these fixed colours, not colours from an active skin as in
        /// DevExpress.
        /// </summary>
        private static readonly Color s_line = Color.FromArgb(210, 210, 210), s_selected = Color.FromArgb(190, 212, 242);

        internal static void Paint(SchedulerControl control, SchedulerViewInfoBase viewInfo, Graphics g, Rectangle drag)
        {
            viewInfo.UpdateSelection();
            Font font = control.Font;
            DayView dayView = viewInfo.m_view as DayView;
            using (GraphicsCache cache = new GraphicsCache(g))
            using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
            using (StringFormat near = new StringFormat { Trimming = StringTrimming.EllipsisCharacter })
            {
                g.Clear(control.BackColor);
                foreach (SelectableIntervalViewInfo cell in viewInfo.Cells)
                {
                    if (!control.RaiseCustomDraw(SchedulerControl.DrawTimeCell, cache, cell)) drawCell(cache, cell, dayView, viewInfo.m_view is MonthView ? control.Start.Month : 0);
                }
                foreach (DayHeader header in viewInfo.DayHeaders)
                {
                    if (!control.RaiseCustomDraw(SchedulerControl.DrawDayHeader, cache, header)) drawHeader(cache, font, header.Bounds, header.Caption, center);
                }
                DayViewInfo dayViewInfo = viewInfo as DayViewInfo;
                if (dayViewInfo != null)
                {
                    // Only the first time ruler is painted, while DevExpress paints each time
                    // ruler the day view has.
                    TimeRulerViewInfo ruler = dayViewInfo.TimeRulers[0];
                    fill(g, new Rectangle(0, 0, ruler.Bounds.Width, ruler.Bounds.Y), SystemColors.Control);
                    if (!control.RaiseCustomDraw(SchedulerControl.DrawTimeRuler, cache, ruler)) drawRuler(cache, font, ruler, dayViewInfo, dayView);
                }
                // Appointments are drawn without a custom-draw event, so no handler can replace
                // this drawing. DevExpress raises CustomDrawAppointment first.
                foreach (AppointmentViewInfo avi in viewInfo.AppointmentViewInfos) drawAppointment(cache, font, avi, near);
                foreach (ResourceHeader header in viewInfo.ResourceHeaders)
                {
                    if (!control.RaiseCustomDraw(SchedulerControl.DrawResourceHeader, cache, header)) drawHeader(cache, font, header.Bounds, header.Caption, center);
                }
                foreach (ViewInfoItem separator in viewInfo.GroupSeparators)
                {
                    if (!control.RaiseCustomDraw(SchedulerControl.DrawGroupSeparator, cache, separator)) fill(g, separator.Bounds, SystemColors.ControlDark);
                }
                if (!drag.IsEmpty)
                {
                    using (Pen pen = new Pen(Color.Black, 2) { DashStyle = DashStyle.Dash }) g.DrawRectangle(pen, drag);
                }
            }
        }

        private static void fill(Graphics g, Rectangle r, Color color)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            using (SolidBrush brush = new SolidBrush(color)) g.FillRectangle(brush, r);
        }

        private static void drawCell(GraphicsCache cache, SelectableIntervalViewInfo cell, DayView dayView, int month)
        {
            Rectangle r = cell.Bounds;
            AppearanceObject allDay = dayView != null ? dayView.Appearance.AllDayArea : null;
            if (cell.Selected)
            {
                fill(cache.Graphics, r, s_selected);
            }
            else if (cell.m_kind == SchedulerHitTest.AllDayArea && allDay.Options.UseBackColor && !allDay.BackColor2.IsEmpty && r.Height > 0 && r.Width > 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(r, allDay.BackColor, allDay.BackColor2, allDay.GradientMode)) cache.FillRectangle(brush, r);
            }
            else
            {
                Color back = cell.m_kind == SchedulerHitTest.AllDayArea ? (allDay.Options.UseBackColor ? allDay.BackColor : Color.FromArgb(224, 224, 224))
                    : month != 0 && cell.Interval.Start.Month != month ? Color.FromArgb(240, 240, 240) : Color.White;
                fill(cache.Graphics, r, back);
            }
            Pen pen = cache.GetPen(s_line);
            cache.Graphics.DrawLine(pen, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
            cache.Graphics.DrawLine(pen, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
        }

        private static void drawHeader(GraphicsCache cache, Font font, Rectangle r, string caption, StringFormat format)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            fill(cache.Graphics, r, SystemColors.Control);
            cache.Graphics.DrawRectangle(cache.GetPen(SystemColors.ControlDark), r.X, r.Y, r.Width - 1, r.Height - 1);
            cache.Graphics.DrawString(caption ?? "", font, SystemBrushes.ControlText, r, format);
        }

        private static void drawRuler(GraphicsCache cache, Font font, TimeRulerViewInfo ruler, DayViewInfo viewInfo, DayView view)
        {
            Graphics g = cache.Graphics;
            Rectangle r = ruler.Bounds;
            fill(g, r, SystemColors.Control);
            Pen pen = cache.GetPen(SystemColors.ControlDark);
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Far })
            {
                foreach (DayViewRow row in viewInfo.VisibleRows)
                {
                    TimeSpan t = row.Interval.Start;
                    g.DrawLine(pen, t.Minutes == 0 ? r.X + 4 : r.Right - 12, row.Bounds.Y, r.Right, row.Bounds.Y);
                    if (t.Minutes != 0 && !ruler.Ruler.ShowMinutes) continue;
                    string text = ruler.Ruler.ShowMinutes || t.Minutes != 0 ? string.Format("{0}:{1:00}", (int)t.TotalHours, t.Minutes) : ((int)t.TotalHours).ToString();
                    g.DrawString(text, font, SystemBrushes.ControlText, new RectangleF(r.X, row.Bounds.Y + 2, r.Width - 4, row.Bounds.Height - 2), format);
                }
            }
            g.DrawLine(pen, r.Right - 1, r.Top, r.Right - 1, r.Bottom);
            AppearanceObject line = view.Appearance.TimeRulerNowLine;
            foreach (ViewInfoItem item in ruler.CurrentTimeItems) fill(g, item.Bounds, line.Options.UseBackColor ? line.BackColor : Color.Red);
        }

        /// <summary>A box in the label's (or customized) colour, a transparent one without box; images, then the subject.</summary>
        private static void drawAppointment(GraphicsCache cache, Font font, AppointmentViewInfo avi, StringFormat format)
        {
            Rectangle r = avi.Bounds;
            if (r.Width <= 2 || r.Height <= 2) return;
            Graphics g = cache.Graphics;
            AppearanceObject appearance = avi.Appearance;
            if (appearance.BackColor.A > 0)
            {
                fill(g, r, appearance.BackColor);
                g.DrawRectangle(cache.GetPen(appearance.BorderColor.IsEmpty ? Color.Gray : appearance.BorderColor), r.X, r.Y, r.Width - 1, r.Height - 1);
            }
            if (avi.Selected)
            {
                using (Pen pen = new Pen(Color.Black, 2)) g.DrawRectangle(pen, r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
            }
            int x = r.X + 3;
            foreach (AppointmentImageInfo info in avi.ImageInfoList)
            {
                Image image = avi.ImageInfoList.GetImage(info);
                if (image == null) continue;
                int size = Math.Min(Math.Min(image.Width, image.Height), r.Height - 4);
                if (size <= 0 || x + size > r.Right) break;
                g.DrawImage(image, x, r.Y + 2, size, size);
                x += size + 2;
            }
            using (SolidBrush brush = new SolidBrush(appearance.ForeColor.IsEmpty ? Color.Black : appearance.ForeColor))
            {
                // Only the images and the subject are drawn. This stub never writes start or end
                // times or a description, which DevExpress can show inside an appointment.
                g.DrawString(avi.Appointment.Subject ?? "", font, brush, new RectangleF(x, r.Y + 1, r.Right - x - 2, r.Height - 2), format);
            }
        }
    }
}
