/*
 * Subclasses of the stock web controls: the three plain ones add nothing, and the date box can
 * fill itself with today's date.
 */
using System;
using System.Web.UI.WebControls;

namespace FTWebControl
{
    public class FTWebLiteral : Literal
    {
    }

    public class FTWebLabel : Label
    {
    }

    public class FTWebButton : Button
    {
    }

    public class DateTimePickerUC : TextBox
    {
        /* "Y" fills today's date when the box is empty */
        public string TodayDate
        {
            set
            {
                if (value == "Y" && Text == string.Empty)
                {
                    // Invariant culture keeps slashes whatever the server culture, giving e.g.
                    // 05/11/2026, the shape ConvertToNormalDate parses.
                    Text = DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
