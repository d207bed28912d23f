using System.Collections.Generic;
using SD.EldeRia.Pro.Core;
using Xunit;

namespace SD.EldeRia.Pro.ApplicationCore.Tests
{
	/// <summary>
	/// CoreUtils' name rules.
	/// </summary>
	public class CoreUtilsTests
	{
		[Fact]
		public void CLSCompliantNamesFollowTheNameConstructionSettings()
		{
			Assert.Equal("OrderDetailsId", CoreUtils.MakeCLSCompliantName("order_details ID", true, true, true));
			Assert.Equal("Order_DetailsId", CoreUtils.MakeCLSCompliantName("order_details ID", true, true, false));
			Assert.Equal("Order_detailsID", CoreUtils.MakeCLSCompliantName("order_details I-D", true, false, false));
			Assert.Equal("my__table", CoreUtils.MakeCLSCompliantName("my__table", false, false, true));
			Assert.Equal("_1stPlace", CoreUtils.MakeCLSCompliantName("1st place", true, true, true));
			Assert.Equal("CustomerAddress", CoreUtils.MakeCLSCompliantName("CUST_ADDR", new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase) { { "cust", "customer" }, { "addr", "address" } }, true, true, true));
		}


		[Fact]
		public void StripPatternsRemoveTheLongestMatchingPrefixAndSuffix()
		{
			Assert.Equal("Orders", CoreUtils.StripName("TBL_Orders", "{tbl_}{}"));
			Assert.Equal("Order", CoreUtils.StripName("sp_pr_Order_x", "{pr_, sp_pr_, sp_}{_x}"));
			Assert.Equal("tbl_", CoreUtils.StripName("tbl_", "{tbl_}{}"));
		}


		[Fact]
		public void UniqueNamesGetACounterUntilUnused()
		{
			Assert.Equal("Name2", CoreUtils.MakeUniqueName(new[] { "name", "NAME1" }, "Name", true));
			Assert.Equal("Name", CoreUtils.MakeUniqueName(new[] { "name" }, "Name", false));
			Assert.Equal("Field3", CoreUtils.MakeUniqueName(new InUseValidator("Field", "Field1", "Field2"), "Field"));
		}


		/// <summary>
		/// Validator which rejects the names in use when checking for duplicates.
		/// </summary>
		private class InUseValidator : IValidator<string>
		{
			private readonly HashSet<string> _namesInUse;

			public InUseValidator(params string[] namesInUse)
			{
				_namesInUse = new HashSet<string>(namesInUse);
			}

			public bool Validate(string valueToValidate, bool checkForDuplicates, out string correctValue)
			{
				correctValue = valueToValidate;
				return !(checkForDuplicates && _namesInUse.Contains(valueToValidate));
			}

			public string ValidationError { get { return string.Empty; } }
		}
	}
}
