using System.Xml.XPath;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.EldeRia.Pro.ApplicationCore.MetaData.Validation
{
    /// <summary>
    /// Field name validation class. Provide the fieldname to validate to 
    /// Validate. If Validate returns false, the name isn't valid and the last validation error contains
    /// information about what went wrong. If Validate returns true, you can
    /// continue using the name.
    /// </summary>
    public class TableFieldNameValidator : MetaDataNameValidator
    {
        #region Class Member Declarations
        private readonly DBTable _containingTable;
        private readonly DBTableField _containingField;
        #endregion

        /// <summary>
        /// CTor. 
        /// </summary>
        public TableFieldNameValidator(DBTable containingTable, DBTableField containingField, DatabaseMetaData metaData)
            : base(metaData)
        {
            _containingTable = containingTable;
            _containingField = containingField;
        }


        /// <summary>
        /// Validate the name
        /// </summary>
        public override bool Validate(string valueToValidate, bool checkForDuplicates, out string correctValue)
        {
            correctValue = valueToValidate;
            bool toReturn;
            try
            {
                // do native validation
                toReturn = ValidateName(valueToValidate, out correctValue);
                string correctedName = correctValue;
                if (toReturn)
                {
                    if (checkForDuplicates)
                    {
                        // check for duplicates within the parentcontainer. If we're here it means the name is valid
                        DBTableField fieldWithSameName = this._containingTable.FindFieldByName(correctedName, true);
                        if (fieldWithSameName != null)
                        {
                            if (this._containingField != fieldWithSameName)
                            {
                                string qaErrorMsg = string.Format("The name '{0}' is already in use as a table field (e.g. with different casing).", correctedName);
                                toReturn = false;
                                SetLastValidationError(qaErrorMsg);
                            }
                        }
                    }
                }
            }
            catch
            {
                SetLastValidationError(string.Format("The name '{0}' is not a valid name.", valueToValidate));
                toReturn = false;
            }

            return toReturn;
        }
    }


    /// <summary>
    /// Sequence name validation class. Provide the sequence name to validate to 
    /// Validate. If Validate returns false, the name isn't valid and the last validation error contains
    /// information about what went wrong. If Validate returns true, you can
    /// continue using the name.
    /// </summary>
    public class SequenceNameValidator : MetaDataNameValidator
    {
        #region Class Member Declarations
        private readonly string _catalogName;
        private readonly string _schemaName;
        private readonly DBSequence _containingSequence;
        #endregion

        /// <summary>
        /// CTor
        /// </summary>
        public SequenceNameValidator(string catalogName, string schemaName, DBSequence containingSequence, DatabaseMetaData metaData)
            : base(metaData)
        {
            _catalogName = catalogName;
            _schemaName = schemaName;
            _containingSequence = containingSequence;
        }


        /// <summary>
        /// Validate the name. True if the name is a valid name for an sequence
        /// </summary>
        public override bool Validate(string valueToValidate, bool checkForDuplicates, out string correctValue)
        {
            correctValue = valueToValidate;
            bool toReturn = false;
            try
            {
                toReturn = ValidateName(valueToValidate, out correctValue);
                string correctedName = correctValue;
                if (toReturn)
                {
                    // check for duplicates within the parentcontainers. If we're here it means the name is valid
                    if (checkForDuplicates)
                    {
                        string qaErrorMsg = string.Empty;
                        DBSchema containingSchema = null;
                        DBCatalog currentCatalog;
                        if (_containingSequence == null || _containingSequence.ContainingSchema == null || _containingSequence.ContainingSchema.ParentCatalog == null)
                        {
                            currentCatalog = this.MetaData.FindCatalogByName(_catalogName);
                        }
                        else
                        {
                            // Fetch catalog and schema directly
                            currentCatalog = _containingSequence.ContainingSchema.ParentCatalog;
                            containingSchema = _containingSequence.ContainingSchema;
                        }
                        if (currentCatalog != null)
                        {
                            if (containingSchema == null)
                            {
                                // find schema by name
                                containingSchema = currentCatalog.FindSchemaByName(_schemaName);
                            }
                        }

                        bool nameIsDuplicate = false;
                        if (containingSchema != null)
                        {
                            // check sequences
                            DBSequence seq = containingSchema.FindSequenceByName(correctedName, true);
                            nameIsDuplicate = (seq != null && (seq != _containingSequence));
                            if (nameIsDuplicate)
                            {
                                qaErrorMsg = string.Format("The name '{0}' is already in use by another sequence (e.g. with different casing).", correctedName);
                            }
                            else
                            {
                                // check views
                                nameIsDuplicate = (containingSchema.FindViewByName(correctedName, true) != null);
                                if (nameIsDuplicate)
                                {
                                    qaErrorMsg = string.Format("The name '{0}' is already in use as a view (e.g. with different casing).", correctedName);
                                }
                                else
                                {
                                    // check tables
                                    nameIsDuplicate = (containingSchema.FindTableByName(correctedName, true) != null);
                                    if (nameIsDuplicate)
                                    {
                                        qaErrorMsg = string.Format("The name '{0}' is already in use as a table (e.g. with different casing).", correctedName);
                                    }
                                    else
                                    {
                                        // check SP's
                                        nameIsDuplicate = (containingSchema.FindStoredProcedureByName(correctedName, true) != null);
                                        if (nameIsDuplicate)
                                        {
                                            qaErrorMsg = string.Format("The name '{0}' is already in use as a stored procedure (e.g. with different casing).", correctedName);
                                        }
                                    }
                                }
                            }
                        }
                        if (nameIsDuplicate)
                        {
                            toReturn = false;
                            SetLastValidationError(qaErrorMsg);
                        }
                    }
                }
            }
            catch
            {
                SetLastValidationError(string.Format("The name '{0}' is not a valid name.", valueToValidate));
                toReturn = false;
            }

            return toReturn;
        }
    }


    /// <summary>
    /// Table name validation class. Provide the table name to validate to 
    /// Validate. If Validate returns false, the name isn't valid and the last validation error contains
    /// information about what went wrong. If Validate returns true, you can
    /// continue using the name.
    /// </summary>
    public class TableNameValidator : MetaDataNameValidator
    {
        #region Class Member Declarations
        private readonly string _catalogName;
        private readonly string _schemaName;
        private readonly DBTable _containingTable;
        #endregion

        /// <summary>
        /// CTor
        /// </summary>
        public TableNameValidator(string catalogName, string schemaName, DBTable containingTable, DatabaseMetaData metaData)
            : base(metaData)
        {
            _catalogName = catalogName;
            _schemaName = schemaName;
            _containingTable = containingTable;
        }


        /// <summary>
        /// Validate the name. True if the name is a valid name for a Table (so no duplicate table or view name within its schema)
        /// </summary>
        public override bool Validate(string valueToValidate, bool checkForDuplicates, out string correctValue)
        {
            correctValue = valueToValidate;
            bool toReturn = false;
            try
            {
                toReturn = ValidateName(valueToValidate, out correctValue);
                string correctedName = correctValue;
                if (toReturn)
                {
                    // check for duplicates within the parentcontainers. If we're here it means the name is valid
                    if (checkForDuplicates)
                    {
                        string qaErrorMsg = string.Empty;
                        DBSchema containingSchema = null;
                        DBCatalog currentCatalog;
                        if (_containingTable == null || _containingTable.ContainingSchema == null || _containingTable.ContainingSchema.ParentCatalog == null)
                        {
                            currentCatalog = this.MetaData.FindCatalogByName(_catalogName);
                        }
                        else
                        {
                            // Fetch catalog and schema directly
                            currentCatalog = _containingTable.ContainingSchema.ParentCatalog;
                            containingSchema = _containingTable.ContainingSchema;
                        }
                        if (currentCatalog != null)
                        {
                            if (containingSchema == null)
                            {
                                // find schema by name
                                containingSchema = currentCatalog.FindSchemaByName(_schemaName);
                            }
                        }

                        bool nameIsDuplicate = false;
                        if (containingSchema != null)
                        {
                            // search tables
                            DBTable table = containingSchema.FindTableByName(correctedName, true);
                            nameIsDuplicate = (table != null && table != _containingTable);
                            if (nameIsDuplicate)
                            {
                                qaErrorMsg = string.Format("The name '{0}' is already in use by another table (e.g. with different casing).", correctedName);
                            }
                            else
                            {
                                // search views
                                nameIsDuplicate = (containingSchema.FindViewByName(correctedName, true) != null);
                                if (nameIsDuplicate)
                                {
                                    qaErrorMsg = string.Format("The name '{0}' is already in use as a view (e.g. with different casing).", correctedName);
                                }
                            }
                        }
                        if (nameIsDuplicate)
                        {
                            toReturn = false;
                            SetLastValidationError(qaErrorMsg);
                        }
                    }
                }
            }
            catch
            {
                SetLastValidationError(string.Format("The name '{0}' is not a valid name.", valueToValidate));
                toReturn = false;
            }

            return toReturn;
        }
    }
}
