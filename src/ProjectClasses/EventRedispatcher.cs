using System;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Class which re-dispatches events of objects throughout the entire application. This is a way to decouple elements structurally yet allow
	/// them to hook onto changes. 
	/// </summary>
	public class EventRedispatcher
	{
		/// <summary>Event which is fired when a field mapping is changed, removed or added</summary>
		public event EventHandler<ElementChangedEventArgs<FieldMappingChangeType, FieldMapping>> FieldMappingChanged;


		/// <summary>Event which is fired when any setting references are changed.</summary>
		public event EventHandler SettingValueChanged;

		/// <summary>Event which is fired when a TVF call return element is disconnected from an element model.</summary>
		public event EventHandler<ContainerEventArgs<GroupableModelElement>> TvfCallReturnElementMappingOrphaned;

		/// <summary>Event which is fired when the return element of a TVF call is changed.</summary>
		public event EventHandler<ContainerEventArgs<GroupableModelElement>> TvfCallReturnElementChanged;
		

		/// <summary>
		/// Redispatches the field mapping changed event.
		/// </summary>
		/// <param name="typeOfChange">The type of change.</param>
		/// <param name="changedFieldMapping">The changed field mapping.</param>
		public void RedispatchFieldMappingChanged(FieldMappingChangeType typeOfChange, FieldMapping changedFieldMapping)
		{
			this.FieldMappingChanged.RaiseEvent(this, new ElementChangedEventArgs<FieldMappingChangeType, FieldMapping>(typeOfChange, changedFieldMapping));
		}


		/// <summary>
		/// Redispatches the setting value changed event.
		/// </summary>
		public void RedispatchSettingValueChanged()
		{
			this.SettingValueChanged.RaiseEvent(this);
		}

		/// <summary>
		/// Redispatches the TVF call return element orphaned event.
		/// </summary>
		/// <param name="tvfCallDefinition">The TVF that has been affected.</param>
		/// <param name="oldReturnElement">The old return element.</param>
		public void RedispatchTvfCallReturnElementMappingOrphaned(TvfCallDefinition tvfCallDefinition, GroupableModelElement oldReturnElement)
		{
			this.TvfCallReturnElementMappingOrphaned.RaiseEvent(tvfCallDefinition, new ContainerEventArgs<GroupableModelElement>(oldReturnElement));
		}

		/// <summary>
		/// Redispatches the TVF call return element changed event.
		/// </summary>
		/// <param name="tvfCallDefinition">The TVF that has been affected.</param>
		/// <param name="newReturnElement">The new return element.</param>
		public void RedispatchTvfCallReturnElementChanged(TvfCallDefinition tvfCallDefinition, GroupableModelElement newReturnElement)
		{
			this.TvfCallReturnElementChanged.RaiseEvent(tvfCallDefinition, new ContainerEventArgs<GroupableModelElement>(newReturnElement));
		}
	}
}
