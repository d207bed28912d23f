/*
 * Declares read-only access to the lists of platforms, template groups and frameworks an
 * implementer supports.
 */
using System;
using System.Collections.Generic;

namespace SD.EldeRia.Pro.ApplicationCore
{
	public interface ISupportedAspectsInfo
	{
		List<String> SupportedPlatforms { get; }
		List<String> SupportedTemplateGroups { get; }
		List<String> SupportedFrameworks { get; }
	}
}
