// Stand-in for Add-in Express (AddinExpress.MSO): the ribbon components that AddinModule's designer
// code builds, with the properties it sets and the events it handles. Nothing is shown anywhere:
// a host program raises the clicks and property requests that the Office ribbon would.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    public delegate void ADXRibbonPropertyChanging_EventHandler(object sender, ADXRibbonPropertyChangingEventArgs e);

    // The ribbons (Outlook windows) a component appears in. Old Add-in Express member names.
    [Flags]
    public enum ADXRibbons
    {
        ribbonOutlookExplorer = 1,
        ribbonOutlookInspector = 2
    }

    // Old Add-in Express member names.
    public enum ADXRibbonXControlSize
    {
        RibbonControlSizeRegular = 0,
        RibbonControlSizeLarge = 1
    }

    public enum ADXRibbonControlPropertyType
    {
        Enabled
    }

    public interface IADXRibbonComponent
    {
        string Id { get; }
    }

    public interface IRibbonUI
    {
        void Invalidate();
    }

    public interface IRibbonControl
    {
        string Id { get; }
    }

    public class ADXRibbonPropertyChangingEventArgs : EventArgs
    {
        public ADXRibbonPropertyChangingEventArgs(ADXRibbonControlPropertyType propertyType, object value)
        {
            PropertyType = propertyType;
            Value = value;
        }

        public ADXRibbonControlPropertyType PropertyType { get; }

        public object Value { get; set; }
    }

    // What the Controls property of the container components holds.
    public class ADXRibbonControlCollection : Collection<ADXRibbonComponent>
    {
    }

    // Common part of the ribbon components: built with the designer's container, which it joins.
    public abstract class ADXRibbonComponent : Component, IADXRibbonComponent
    {
        protected ADXRibbonComponent(IContainer container)
        {
            container?.Add(this);
        }

        public string Id { get; set; }

        public string Caption { get; set; }

        public ADXRibbons Ribbons { get; set; }
    }

    public class ADXRibbonTab : ADXRibbonComponent
    {
        public ADXRibbonTab(IContainer container)
            : base(container)
        {
        }

        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();

        public string IdMso { get; set; }
    }

    public class ADXRibbonGroup : ADXRibbonComponent
    {
        public ADXRibbonGroup(IContainer container)
            : base(container)
        {
        }

        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();

        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public Color ImageTransparentColor { get; set; }

        public string InsertBeforeId { get; set; }

        public string InsertBeforeIdMso { get; set; }

        public bool Visible { get; set; } = true;
    }

    public class ADXRibbonSplitButton : ADXRibbonComponent
    {
        public ADXRibbonSplitButton(IContainer container)
            : base(container)
        {
        }

        public event ADXRibbonOnAction_EventHandler OnClick;

        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();

        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public Color ImageTransparentColor { get; set; }

        public ADXRibbonXControlSize Size { get; set; }

        public bool Visible { get; set; } = true;

        public bool Enabled { get; set; } = true;

        // host side: what the Add-in Express loader does (the ribbon's click on this control)
        public void RaiseClick(bool pressed)
        {
            OnClick?.Invoke(this, new RibbonControl(Id), pressed);
        }
    }

    public class ADXRibbonMenu : ADXRibbonComponent
    {
        public ADXRibbonMenu(IContainer container)
            : base(container)
        {
        }

        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();

        public Color ImageTransparentColor { get; set; }
    }

    public class ADXRibbonButton : ADXRibbonComponent
    {
        public ADXRibbonButton(IContainer container)
            : base(container)
        {
        }

        public event ADXRibbonOnAction_EventHandler OnClick;

        public event ADXRibbonPropertyChanging_EventHandler PropertyChanging;

        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public Color ImageTransparentColor { get; set; }

        public string InsertBeforeId { get; set; }

        public string InsertAfterId { get; set; }

        public ADXRibbonXControlSize Size { get; set; }

        public bool ToggleButton { get; set; }

        public bool Visible { get; set; } = true;

        public bool Enabled { get; set; } = true;

        public bool Pressed { get; set; }

        public string ScreenTip { get; set; }

        public string SuperTip { get; set; }

        // host side: what the Add-in Express loader does (the ribbon's click; a toggle button
        // takes the new pressed state first)
        public void RaiseClick(bool pressed)
        {
            if (ToggleButton)
            {
                Pressed = pressed;
            }

            OnClick?.Invoke(this, new RibbonControl(Id), pressed);
        }

        // host side: what the Add-in Express loader does (asks a property value before the ribbon
        // shows it; returns the value the handlers left)
        public object RaisePropertyChanging(ADXRibbonControlPropertyType type, object value)
        {
            var e = new ADXRibbonPropertyChangingEventArgs(type, value);
            PropertyChanging?.Invoke(this, e);
            return e.Value;
        }
    }

    public class ADXRibbonMenuSeparator : ADXRibbonComponent
    {
        public ADXRibbonMenuSeparator(IContainer container)
            : base(container)
        {
        }

        public string InsertBeforeId { get; set; }
    }

    public class ADXRibbonContextMenu : ADXRibbonComponent
    {
        public ADXRibbonContextMenu(IContainer container)
            : base(container)
        {
        }

        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();

        public StringCollection ContextMenuNames { get; } = new StringCollection();
    }

    // The control handed to OnClick handlers: the clicked component's Id.
    internal class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
