/*
 * Presents a hand-built list of Property objects to a property grid by implementing
 * ICustomTypeDescriptor. GetProperties wraps each visible Property in a private
 * PropertyDescriptor, whose getter and setter read and write that Property directly. A Property
 * may carry its own converter, such as DropDownListConverter, and its own UITypeEditor. The
 * remaining descriptor queries fall back to TypeDescriptor defaults for this object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace Solution {
    /// <summary>
    /// 属性表格显示的属性列表：每个Property显示一行，行名是DisplayName。
    /// </summary>
    public class PropertyManageCls : ICustomTypeDescriptor {
        private List<Property> items = new List<Property>();
        public void Add(Property value) {
            items.Add(value);
        }
        /// <summary>
        /// Searches by the internal Name, not DisplayName, and returns the first match or null.
        /// </summary>
        public Property getByName(string name) {
            for (int i = 0; i < items.Count; i++) {
                if (items[i].Name.Equals(name)) return items[i];
            }
            return null;
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
            List<PropertyDescriptor> result = new List<PropertyDescriptor>();
            for (int i = 0; i < items.Count; i++) {
                // Hidden items are left out of the grid but stay in the list, so getByName still
                // finds them.
                if (items[i].Visible) result.Add(new Descriptor(items[i]));
            }
            return new PropertyDescriptorCollection(result.ToArray());
        }
        public PropertyDescriptorCollection GetProperties() { return GetProperties(null); }
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        public PropertyDescriptor GetDefaultProperty() { return null; }
        public object GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        public EventDescriptorCollection GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        /// <summary>
        /// Each descriptor reads its captured Property rather than the component, so the owner
        /// reported is the collection itself.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }

        private class Descriptor : PropertyDescriptor {
            private Property property;
            public Descriptor(Property property) : base(property.Name, null) {
                this.property = property;
            }
            public override string DisplayName { get { return property.DisplayName; } }
            public override string Category { get { return property.Category; } }
            public override string Description { get { return property.Description; } }
            public override TypeConverter Converter {
                // A converter set on the Property wins; otherwise the default converter for the
                // value's type applies.
                get { return property.Converter != null ? property.Converter : base.Converter; }
            }
            public override object GetEditor(Type editorBaseType) {
                // A Property's own UITypeEditor, such as PropertyGridSkin, takes precedence over
                // the default editor for the type.
                return property.Editor != null ? property.Editor : base.GetEditor(editorBaseType);
            }
            public override Type ComponentType { get { return typeof(PropertyManageCls); } }
            public override bool IsReadOnly { get { return property.ReadOnly; } }
            /// <summary>
            /// The row type comes from the current Value at run time, so it follows whatever object
            /// was last stored there.
            /// </summary>
            public override Type PropertyType { get { return property.Value.GetType(); } }
            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            /// <summary>
            /// Because CanResetValue and ShouldSerializeValue return false, the grid offers no
            /// reset and never marks a value as changed from its default.
            /// </summary>
            public override bool ShouldSerializeValue(object component) { return false; }
            public override object GetValue(object component) { return property.Value; }
            /// <summary>
            /// Writes straight into the Property, so anyone holding the same Property instance sees
            /// the edit.
            /// </summary>
            public override void SetValue(object component, object value) { property.Value = value; }
        }
    }

    public class Property {
        public string Name;
        public object Value;
        public bool ReadOnly;
        public bool Visible;
        public string Category = "";
        public string DisplayName = "";
        public string Description = "";
        public TypeConverter Converter = null;
        public UITypeEditor Editor = null;
        public Property(string name, object value, bool readOnly, bool visible) {
            Name = name;
            Value = value;
            ReadOnly = readOnly;
            Visible = visible;
            // DisplayName starts as the internal name until the caller assigns a caption.
            DisplayName = name;
        }
    }

    /// <summary>
    /// 下拉列表：free为false时只能从列表中选择。
    /// </summary>
    public class DropDownListConverter : StringConverter {
        private string[] values;
        private bool free;
        public DropDownListConverter(string[] values, bool free) {
            this.values = values;
            this.free = free;
        }
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
        /// <summary>
        /// When free is false the values are exclusive, so the grid only accepts list entries. When
        /// free is true the list just offers suggestions.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return !free; }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            return new StandardValuesCollection(values);
        }
    }
}
