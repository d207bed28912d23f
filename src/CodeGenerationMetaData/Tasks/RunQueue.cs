/*
 * Wraps a TaskGroup built from a Preset so it can be shown in bound UI lists. It takes its name,
 * supported platforms and supported template groups from the preset and keeps a reference to it.
 * Every change anywhere in the tree reaches the overridden OnChanged, which raises PropertyChanged
 * for DisplayName, and DisplayName adds a ' *' marker while the queue is changed.
 */
using System;
using System.ComponentModel;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// Tiny class which is all the same as a TaskGroup, except that it implements INotifyPropertyChanged, and keeps track of the
	/// preset it's based upon
	/// </summary>
	public class RunQueue : TaskGroup, INotifyPropertyChanged
	{
		#region Class Member Declarations
		private readonly Preset _originatingPreset;
		#endregion


		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="originatingPreset">The originating preset.</param>
		public RunQueue(Preset originatingPreset)
		{
			// A queue can't exist without its preset: name, platforms and template groups are read
			// from it right away, and OriginatingPreset hands it back later.
			if(originatingPreset==null)
			{
				throw new ArgumentNullException("originatingPreset", "originatingPreset can't be null");
			}
			_originatingPreset = originatingPreset;
			this.Name = originatingPreset.Name;
			this.SupportedPlatforms = originatingPreset.SupportedPlatforms;
			this.SupportedTemplateGroups = originatingPreset.SupportedTemplateGroups;
		}


		#region Class Methods

		/// <summary>
		/// Instead of the full type specified, the name of this RunQueue is returned. 
		/// </summary>
		public override string ToString()
		{
			return this.DisplayName;
		}


		/// <summary>
		/// Called when something in the task group tree has changed.
		/// </summary>
		protected override void OnChanged()
		{
			base.OnChanged();
			// Raising PropertyChanged after the base OnChanged means a bound list re-reads
			// DisplayName after the change has been recorded, so the ' *' suffix shows up at once.
			OnPropertyChanged();
		}


		/// <summary>
		/// Raises the PropertyChanged event for the 'DisplayName' property
		/// </summary>
		private void OnPropertyChanged()
		{
			if(PropertyChanged!=null)
			{
				// Only DisplayName is announced, because that is the one property whose shown
				// value depends on the changed state.
				PropertyChanged(this, new PropertyChangedEventArgs("DisplayName"));
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// DisplayName of this element, which is the name used to display in listboxes, texboxes and treeviews
		/// </summary>
		public override string DisplayName
		{
			// Example: a queue named 'Q' shows as 'Q *' once anything in it has changed, and as
			// 'Q' otherwise.
			get { return this.IsChanged ? base.DisplayName + " *" : base.DisplayName; }
		}

		/// <summary>
		/// Gets the originating preset.
		/// </summary>
		public Preset OriginatingPreset
		{
			get { return _originatingPreset; }
		}
		#endregion
	}
}
