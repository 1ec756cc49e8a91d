using System;
using System.Windows.Forms;
using ZaldeDex.Common.Controls;

namespace ZaldeDex.Common
{
    /// <summary>
    /// for AudacityRuler - universal scale to convert between different
    /// unit systems
    /// </summary>
    public interface IRuler
    {
        //basic properties for relating between pixels and value
        //for example when piXOffset is changed, all other values are updated
        decimal Start { get; set; }
        decimal End { get; set; }
        /// <summary>
        /// Period is End minus Start; for example, Start 10 and End 25 give Period 15.
        /// </summary>
        decimal Period { get; set; }   //what is the difference between start
        //and end values

        DateTime TimeStart { get; set; }
        DateTime TimeEnd { get; set; }
        TimeSpan TimePeriod { get; set; }

        DateTime MinimumTime { get; set; }
        DateTime MaximumTime { get; set; }

        decimal Minimum { get; set; }
        decimal Maximum { get; set; }
        void BeginValuesEdit();
        void EndValuesEdit();
        void Recompute();
        event EventHandler ValuesChanged;
        void PixelOffset(int offset);
        decimal PixelsToValue(int pixels);
        decimal PixelsToValueFromStart(int pixels);
        void TimeOffset(TimeSpan offset);
        void ValueOffset(decimal offset);
        int ValueToPixels(decimal value);
        int ValueToPixelsFromStart(decimal value);

        TimeSpan PixelsOffsetToTimeSpan(int pixels);
        DateTime PixelsToDateTimeFromStart(int pixels);

        /// <summary>
        /// Selects whether values display as decimal, integral or DateTime.
        /// </summary>
        ViewFormat Format { get; set; }
        int Guideline { get; set; }
        void CleanGuideLine();

        /// <summary>
        /// Takes Windows Forms MouseEventArgs, so implementers depend on System.Windows.Forms.
        /// </summary>
        void RaiseMouseAction(MouseEventArgs e, MouseAction action);
        bool FixedRuler { get; set; }
    }
}
