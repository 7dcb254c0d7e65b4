using System;
using System.Web.UI;

namespace GatherContentConnector
{
    public static class Extensions
    {
        //used to get the widget that holds the web service control
        //note that this extension is specific to the GC widget
        public static T GetWidget<T>(this Control control) where T : Control
        {
            if (control == null)
            {
                throw new TypeLoadException();
            }

            if (control is T)
            {
                return control as T;
            }

            return control.Parent.GetWidget<T>();
        }
    }
}
