using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;

using Quaratia.Linq;
using System.Linq;
using Quaratia.Linq.Collections;
using Quaratia.DocumentModel.Expressions;
using Quaratia.Platform;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Expressions
{
    /// <summary>
    /// This class represents a string literal expression in our expression model.
    /// </summary>
    class StringLiteral : LiteralExpr
    {

        #region Owned Data

        /// <summary>
        /// One entry per global variable found in _Value by the last scan; it is rebuilt whenever
        /// _Value changes.
        /// </summary>
        private readonly List<TextVariableIdentifier> _Identifiers = new List<TextVariableIdentifier>();

        // our underlying string value
        private string _Value;

        /// <summary>
        /// Set during load for files saved before version 6.0, whose identifiers carry start
        /// positions and lengths instead of names.
        /// </summary>
        private bool _DoLegacyLoad = false;

        #endregion

        #region Construction and Initialization

        public StringLiteral(PackageObject owner, Guid id) : base(owner, id) { }

        /// <summary>
        /// Initializes this object, and seeds it with the given underlying string.
        /// </summary>
        public StringLiteral(PackageObject owner, string str, LocalVariableSet scope = null)
            : base(owner)
        {
            // Scope must be set before the scan because the scan and the later script output both
            // depend on it.
            _Value = str;
            Scope = scope;
            ProcessTextVariables();
        }

        #endregion

        #region Script Data Access

        /// <summary>
        /// Returns the raw string that is stored in this object.
        /// </summary>
        [ComVisible(true)]
        public string RawValue
        {
            [ComVisible(true)]
            get { return _Value; }
        }

        /// <summary>
        /// Returns the literal value that this string represents in text form.
        /// </summary>
        [ComVisible(true)]
        public override string LiteralTextValue
        {
            [ComVisible(true)]
            get { return GetLiteralTextWithVariables(); }
        }

        /// <summary>
        /// Gets/sets the actual literal value represented in this expression.
        /// </summary>
        [ComVisible(true)]
        public override object LiteralValue
        {
            [ComVisible(true)]
            get { return GetLiteralTextWithVariables(); }
            [ComVisible(true)]
            set
            {
                // Every assignment rescans the text, so _Identifiers always matches the latest
                // value.
                _Value = value.ToString();
                ProcessTextVariables();
            }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:Expr:StringLiteral"; }
        }

        private String GetLiteralTextWithVariables()
        {
            // Collects old-name to new-name pairs for variables renamed since the text was
            // written; names that still match are skipped.
            var refractor = new StringFunctionsParser.Refractorer();
            foreach (var ident in _Identifiers.ReverseEnumerable())
            {
                var oldName = ident.VariableLiteral.LiteralTextValue;
                var variable = ParentDocument.GlobalVariableSet.GetGlobalVariableById(ident.VariableId);
                if (variable != null && oldName != variable.Name)
                {
                    refractor.AddItemToRefactor(oldName, variable.Name);
                }
            }
            // Returns a rewritten copy; _Value itself changes only when the result is assigned
            // back, as OnLoadComplete does.
            return Evaluater.refractor(_Value, ParentDocument.GlobalVariableSet, refractor);
        }

        /// <summary>
        /// Older files stored each reference as a span; working from the last identifier backwards
        /// keeps earlier StartPosition values valid as lengths change.
        /// </summary>
        private String LegacyGetLiteralTextWithVariables()
        {
            var text = _Value;
            for (int i = _Identifiers.Count - 1; i >= 0; i--)
            {
                var ident = _Identifiers[i];
                var variable = ParentDocument.GlobalVariableSet.GetGlobalVariableById(ident.VariableId);
                if (variable != null)
                {
                    // Cuts out the stored span, then wraps the current name in double brackets,
                    // e.g. "Hi X!" with a span at 3, length 1 and name Y becomes "Hi [[Y]]!".
                    text = text.Substring(0, ident.StartPosition) + text.Substring(ident.StartPosition + ident.Length, text.Length - ident.StartPosition - ident.Length);
                    text = text.Insert(ident.StartPosition, "[[" + variable.Name + "]]");
                }
            }
            return text;
        }

        private void ProcessTextVariables()
        {
            // Clearing first stops a repeated scan from adding duplicates.
            _Identifiers.Clear();
            foreach (var varname in Evaluater.getVariableSet(_Value, ParentDocument.GlobalVariableSet))
            {
                _Identifiers.Add(new TextVariableIdentifier(Owner, new GlobalVariableLiteral(Owner, (GlobalVariable)varname)));
            }
        }

        [ComVisible(true)]
        public static IEnumerable<string> GetVariablesInText(string value, GlobalVariableSet varSet)
        {
            foreach (var varname in Evaluater.getVariableSet(value, varSet))
            {
                yield return ((GlobalVariable)varname).Name;
            }
        }

        #endregion

        #region Program Data Access

        /// <summary>
        /// Returns a piece of JavaScript that will evaluate to the literal.
        /// </summary>
        [ComVisible(true)]
        public override string GetJavaScript()
        {
            // We might have something more complex than just a string.
            string exprValue = (string)LiteralValue;
            return Expr.EvaluateExprs(exprValue, Scope);
        }

        #endregion

        #region Commit and Load

        /// <summary>
        /// Commits the state of this object and its owned data to its associated persistence context.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // Collapses CRLF to LF, then expands every LF to CRLF, so mixed line endings are saved
            // uniformly as CRLF.
            AssociatedContext["value"] = _Value.Replace("\r\n", "\n").Replace("\n", "\r\n");
            var identifierList = new OrderedList();
            AssociatedContext["variable-identifiers"] = identifierList;
            foreach (TextVariableIdentifier ident in _Identifiers)
                identifierList.Add(new InternalObjectReference(ident));

            LocalVariableSet.Save(this.Scope, AssociatedContext);

        }

        /// <summary>
        /// Informs this object to load its owned state and data from its associated persistence context.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            var ctx = AssociatedContext;
            _Value = (string)ctx["value"];

            // An absent list is treated as having no identifiers.
            var identifierList = (OrderedList)ctx["variable-identifiers"];
            if (identifierList != null)
                _Identifiers.AddRange(from obj in identifierList select (TextVariableIdentifier)((ObjectReference)obj).ReferredObject);

            Scope = LocalVariableSet.Load(ctx);

            // Records the file version here; the rewrite has to wait until OnLoadComplete, when
            // referenced objects and the document are ready.
            _DoLegacyLoad = ctx.PackageContext.SavedVersion < new Version(6, 0);
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            // Writes the current variable names into the text, then rescans so the identifiers
            // describe the updated text.
            _Value = _DoLegacyLoad ? LegacyGetLiteralTextWithVariables() : GetLiteralTextWithVariables();
            ProcessTextVariables();
            
        }

        #endregion

    }
}
