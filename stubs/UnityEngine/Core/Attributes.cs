// Stand-in for the engine's inspector and serialization attributes: markers, read by the stand-in's
// Instantiate ([SerializeField]) and AddComponent ([RequireComponent]).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Marker attributes read by reflection; RequireComponent.Of collects every type a class
	/// requires, inherited attributes included, and drops unset slots. Unlike Unity,
	/// RequireComponent has no three-type constructor, so m_Type2 is always null.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeReference : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class NonReorderable : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public abstract class PropertyAttribute : Attribute { }

	public sealed class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) => this.header = header;
	}

	public sealed class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) => this.tooltip = tooltip;
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
	}

	/// Runs the component's messages in the editor too; the stand-in has no editor, so it marks only.
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteAlways : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type m_Type0;
		public readonly Type m_Type1;
		public readonly Type m_Type2;

		public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;

		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent)
			=> m_Type1 = requiredComponent2;

		internal static IEnumerable<Type> Of(Type type)
			=> type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>()
				.SelectMany(r => new[] { r.m_Type0, r.m_Type1, r.m_Type2 }).Where(t => t != null);
	}
}
