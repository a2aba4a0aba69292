using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace CalvoZo.Serialization
{
	/// <summary>
	/// Zusammenfassung für Tools.
	/// </summary>
	public class Tools
	{
		/// <summary>
		/// Fügt den Werten eines Objektes die Werte einer SerializationInfo hinzu. Das Objekt muss SerializationInfo unterstützen. (ISerializable)
		/// Diese Methode ignoriert alle Felder, bei denen keine Werte in der SerializationInfo gefunden wurden.
		/// </summary>
		/// <param name="target">Einzufügendes Objekt.</param>
		/// <param name="info">Zu verwendende SerializationInfo.</param>
		/// <param name="bindingFlags">Gibt die Art der zu verwendenden Member an.</param>
		/// <param name="ignoreTypeMismatch">True  : Ignoriert, ob der Typname der SerializationInfo vom Typ des Objekts abweicht.
		/// <para>False : Raised eine SerializationTypeMismatchException, wenn der Typname der SerializationInfo vom Typ des Objekts abweicht.</para></param>
		public static void FillObject(object target, SerializationInfo info, BindingFlags bindingFlags, bool ignoreTypeMismatch)
		{
			// The type check compares full type names only, so an info written for a same-named
			// type from another assembly still passes; a mismatch throws unless ignoreTypeMismatch
			// is true.
			Type targetType = target.GetType();
			if(!ignoreTypeMismatch && info.FullTypeName != targetType.FullName)
				throw new SerializationTypeMismatchException();
			// Instance is always added because GetFields with only Public and/or NonPublic and
			// neither Instance nor Static returns no fields at all.
			bindingFlags |= BindingFlags.Instance;

			// GetFields does not return private fields declared on base classes, so those are
			// neither filled here nor written by GetObjectData.
			foreach(FieldInfo field in targetType.GetFields(bindingFlags))
			{
				// Fields marked NonSerialized are skipped here and in GetObjectData, so both sides
				// see the same set of names.
				if(field.IsNotSerialized)
					continue;
				// Fields with no entry in info keep their current value, since GetValue would
				// throw for a missing name.
				if(ExistsInSerializationInfo(field.Name, info))
				{
					// GetValue converts the stored value to the field's declared type before it is
					// assigned.
					object temp=info.GetValue(field.Name, field.FieldType);
					field.SetValue(target, temp);
				}
			}
		}

		/// <summary>
		/// Fügt den Werten eines Objektes die Werte einer SerializationInfo hinzu. Das Objekt muss SerializationInfo unterstützen. (ISerializable)
		/// Diese Methode ignoriert alle Felder, bei denen keine Werte in der SerializationInfo gefunden wurden.
		/// </summary>
		/// <param name="target">Einzufügendes Objekt.</param>
		/// <param name="info">Zu verwendende SerializationInfo.</param>
		/// <param name="includeNonPublic">True  : Die Eigenschaften werden mit BindingFlags.Public und BindingFlags.NonPublic zusammengerechnet und als Membertypen angesehen.
		/// <para>False : Die Eigenschaften haben nur BindingFlags.Public.</para></param>
		public static void FillObject(object target, SerializationInfo info, bool includeNonPublic)
		{
			// With includeNonPublic false only public fields are used, and a type mismatch always
			// throws.
			FillObject(target, info, ((includeNonPublic?BindingFlags.NonPublic:0) | BindingFlags.Public), false);
		}

		/// <summary>
		/// Fügt den Werten eines Objektes die Werte einer SerializationInfo hinzu. Das Objekt muss SerializationInfo unterstützen. (ISerializable)
		/// Diese Methode ignoriert alle Felder, bei denen keine Werte in der SerializationInfo gefunden wurden.
		/// </summary>
		/// <param name="target">Einzufügendes Objekt.</param>
		/// <param name="info">Zu verwendende SerializationInfo.</param>
		public static void FillObject(object target, SerializationInfo info)
		{
			// Public and non-public fields are used, with the strict type check.
			FillObject(target, info, (BindingFlags.Public|BindingFlags.NonPublic), false);
		}

		/// <summary>
		/// Holt die Werte eines Objekts und fügt diese dem Empfänger zu. Das zu holende Objekt muss ISerializable unterstützen.
		/// </summary>
		/// <param name="target">Zielempfänger für die gewünschten Daten.</param>
		/// <param name="source">Objekt, von welchem die Daten kommen.</param>
		/// <param name="bindingFlags">Gibt die Art der zu verwendenden Member an.</param>
		public static void GetObjectData(SerializationInfo target, object source, BindingFlags bindingFlags)
		{
			Type type=source.GetType();
			// SetType records the full type name that FillObject later compares against, so both
			// must be given the same type.
			target.SetType(type);
			bindingFlags |= BindingFlags.Instance;
			foreach(FieldInfo field in type.GetFields(bindingFlags))
			{
				if(field.IsNotSerialized)
					continue;
				// Each field is stored under its own name with its declared type, which is the
				// name FillObject looks up.
				target.AddValue(field.Name, field.GetValue(source), field.FieldType);
			}
		}

		/// <summary>
		/// Holt die Werte eines Objekts und fügt diese dem Empfänger zu. Das zu holende Objekt muss ISerializable unterstützen.
		/// </summary>
		/// <param name="target">Zielempfänger für die gewünschten Daten.</param>
		/// <param name="source">Objekt, von welchem die Daten kommen.</param>
		/// <param name="includeNonPublic">True  : Die Eigenschaften werden mit BindingFlags.Public und BindingFlags.NonPublic zusammengerechnet und als Membertypen angesehen.
		/// <para>False : Die Eigenschaften haben nur BindingFlags.Public.</para></param>
		public static void GetObjectData(SerializationInfo target, object source, bool includeNonPublic)
		{
			GetObjectData(target, source, ((includeNonPublic?BindingFlags.NonPublic:0) | BindingFlags.Public));
		}

		/// <summary>
		/// Holt die Werte eines Objekts und fügt diese dem Empfänger zu. Das zu holende Objekt muss ISerializable unterstützen.
		/// </summary>
		/// <param name="target">Zielempfänger für die gewünschten Daten.</param>
		/// <param name="source">Objekt, von welchem die Daten kommen.</param>
		public static void GetObjectData(SerializationInfo target, object source)
		{
			GetObjectData(target, source, (BindingFlags.Public|BindingFlags.NonPublic));
		}

		/// <summary>
		/// Prüft, ob der angegebene Wert in der SerializationInfo enthalten ist.
		/// </summary>
		/// <param name="name">Zu suchender Wert.</param>
		/// <param name="info">Zu durchsuchendes SerializationInfo.</param>
		/// <returns>True, wenn der Wert in SerializationInfo gefunden wurde, ansonsten false.</returns>
		public static bool ExistsInSerializationInfo(string name, SerializationInfo info)
		{
			// This is a linear scan over every entry with a case-sensitive name compare, so
			// FillObject costs fields times entries.
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			while(enumerator.MoveNext())
				if(enumerator.Name == name)
					return true;
			return false;
		}
	}
}
