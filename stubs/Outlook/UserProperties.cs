// Stand-in for Outlook itself (a host program that can't be had here): an item's user properties,
// in memory. Outlook answers the format flags of a user property, which the add-in reads and
// writes late-bound as "[DispID=107]", through COM; here the concrete property type is made at run
// time with a property of exactly that name, which Type.InvokeMember reaches. Collections are
// 1-based.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
    public class OutlookUserProperties : UserProperties
    {
        public List<OutlookUserProperty> Items { get; } = new List<OutlookUserProperty>();

        // By name or by position; null when there is no such property.
        public UserProperty this[object Index] => Index is string name ? Items.FirstOrDefault(property => property.Name == name) : Items.ElementAtOrDefault(Convert.ToInt32(Index) - 1);

        // A property of that name that exists already is returned as it is.
        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null)
        {
            var property = this[Name];
            if (property == null)
            {
                property = OutlookUserProperty.Create(this, Name);
                Items.Add((OutlookUserProperty)property);
            }

            return property;
        }

        internal void CopyFrom(OutlookUserProperties other)
        {
            foreach (var property in other.Items)
            {
                Add(property.Name, OlUserPropertyType.olText).Value = property.Value;
            }
        }
    }

    public abstract class OutlookUserProperty : UserProperty
    {
        private const string FormatName = "[DispID=107]";

        private static readonly Type DispatchType = MakeDispatchType();

        private readonly OutlookUserProperties owner;

        protected OutlookUserProperty(OutlookUserProperties owner, string name)
        {
            this.owner = owner;
            Name = name;
        }

        public string Name { get; }

        public object Value { get; set; }

        // The format flags (4: printed); a new property starts with 5.
        public long Format { get; set; } = 5;

        public void Delete()
        {
            owner.Items.Remove(this);
        }

        internal static OutlookUserProperty Create(OutlookUserProperties owner, string name)
        {
            return (OutlookUserProperty)Activator.CreateInstance(DispatchType, owner, name);
        }

        // A subclass whose property "[DispID=107]" gets and sets Format.
        private static Type MakeDispatchType()
        {
            var module = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("OutlookStandIn.Dispatch"), AssemblyBuilderAccess.Run).DefineDynamicModule("OutlookStandIn.Dispatch");
            var type = module.DefineType("OutlookStandIn.UserPropertyDispatch", TypeAttributes.Public | TypeAttributes.Sealed, typeof(OutlookUserProperty));
            var parameters = new[] { typeof(OutlookUserProperties), typeof(string) };
            var constructor = type.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, parameters).GetILGenerator();
            constructor.Emit(OpCodes.Ldarg_0);
            constructor.Emit(OpCodes.Ldarg_1);
            constructor.Emit(OpCodes.Ldarg_2);
            constructor.Emit(OpCodes.Call, typeof(OutlookUserProperty).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, parameters, null));
            constructor.Emit(OpCodes.Ret);

            var format = typeof(OutlookUserProperty).GetProperty(nameof(Format));
            var attributes = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;
            var getter = type.DefineMethod("get_" + FormatName, attributes, typeof(long), Type.EmptyTypes);
            var il = getter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, format.GetGetMethod());
            il.Emit(OpCodes.Ret);
            var setter = type.DefineMethod("set_" + FormatName, attributes, null, new[] { typeof(long) });
            il = setter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Call, format.GetSetMethod());
            il.Emit(OpCodes.Ret);

            var property = type.DefineProperty(FormatName, PropertyAttributes.None, typeof(long), null);
            property.SetGetMethod(getter);
            property.SetSetMethod(setter);
            return type.CreateType();
        }
    }
}
