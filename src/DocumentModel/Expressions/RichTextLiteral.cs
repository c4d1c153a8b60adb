/*
 * Holds a rich-text literal as an attributed string and keeps a list of the global variables named
 * in its text. Assigning the value or finishing a load rebuilds that list from the plain text.
 * Reading the value first renames any variable mentions whose global variable has since been
 * renamed, using a Refractorer, and edits the stored value in place. Saving writes the run list
 * and references to the identifiers. Loading reads either that run list or, for packages saved
 * before version 6.0, RTF that is converted to an attributed string; OnLoadComplete then rewrites
 * the value and rebuilds the identifiers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Saving;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Platform;
using Quaratia.Linq.Collections;

namespace Quaratia.DocumentModel.Expressions
{
    /// <summary>
    /// This class represents a rich-text literal expression in our expression model
    /// </summary>
    class RichTextLiteral : LiteralExpr
    {
        #region Owned Data

        // our underlying rich string value
        AxAttributedString _Value;

        /// <summary>
        /// Set only when loading a package saved before version 6.0, so that OnLoadComplete
        /// replaces variables by stored position instead of renaming them by name.
        /// </summary>
        bool _DoLegacyLoad = false;

        /// <summary>
        /// Holds one entry per global variable found in the text. It is rebuilt by
        /// ProcessRichTextVariables and read by the getters and by CommitObjectData.
        /// </summary>
        private readonly List<TextVariableIdentifier> _Identifiers = new List<TextVariableIdentifier>();

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Used when loading; _Value stays null until LoadObjectData assigns it.
        /// </summary>
        public RichTextLiteral(PackageObject owner, Guid id) : base(owner, id) { }

        /// <summary>
        /// Initializes this object, and seeds it with the given underlying string.
        /// </summary>
        public RichTextLiteral(PackageObject owner, LocalVariableSet scope = null)
            : base(owner)
        {
            // _Value is left unset here, so LiteralValue must be assigned before any getter runs,
            // because the getters dereference it.
            Scope = scope;
        }

        #endregion

        #region Script Data Access

        /// <summary>
        /// Returns the raw string that is stored in this object.
        /// </summary>
        [ComVisible(true)]
        public AxAttributedString RawValue
        {
            [ComVisible(true)]
            get { return _Value; }
        }

        [ComVisible(true)]
        public override string LiteralTextValue
        {
            [ComVisible(true)]
            get { return GetLiteralTextWithVariables(); }
        }

        /// <summary>
        /// Gets/sets the RTF value of this rich text literal.
        /// </summary>
        [ComVisible(true)]
        public override object LiteralValue
        {
            [ComVisible(true)]
            get { return GetRichTextWithVariables(); }
            [ComVisible(true)]
            set 
            { 
                // Any value that is not an AxAttributedString throws InvalidCastException here.
                // The identifiers are then rebuilt at once so they match the new text.
                _Value = (AxAttributedString)value;
                ProcessRichTextVariables(); 
                
            }
        }

        [ComVisible(true)]
        public override string TypeName { [ComVisible(true)] get { return "Quaratia:Expr:RichTextLiteral"; } }

        private String GetLiteralTextWithVariables()
        {
            return GetRichTextWithVariables().PlainText;
        }

        private AxAttributedString GetRichTextWithVariables()
        {
            try
            {
                RawValue.CleanExpressions();

                // Only identifiers whose variable still exists under a different name are queued.
                // For example, an identifier recorded as "Count" whose variable is now "Total"
                // adds the mapping Count to Total. CurrentName is updated so the next read does
                // not queue it again.
                var refractor = new StringFunctionsParser.Refractorer();
                foreach (var ident in _Identifiers)
                {
                    var variable = ParentDocument.GlobalVariableSet.GetGlobalVariableById(ident.VariableId);
                    if (variable != null && ident.CurrentName != variable.Name)
                    {
                        refractor.AddItemToRefactor(ident.CurrentName, variable.Name);
                        ident.CurrentName = variable.Name;
                    }
                }
                // Each run is rewritten on its own, so per-run formatting survives. The stored
                // value itself is changed and returned, not a copy.
                foreach (var run in _Value.Runs)
                {
                    run.Text = Evaluater.refractor(run.Text, ParentDocument.GlobalVariableSet, refractor);
                }
                return _Value;
            }
            catch
            {
                // Any failure is passed on to the caller with its original cause.
                throw;
            }
        }

        private AxAttributedString LegacyGetRichTextWithVariables()
        {
            // Works on a clone and walks the identifiers in reverse, so replacing a later span
            // does not shift the start positions of earlier ones. For example, with spans at 2 and
            // 10, replacing at 10 first leaves position 2 valid.
            var text = _Value.Clone();
            foreach (var ident in _Identifiers.ReverseEnumerable())
            {
                var variable = ParentDocument.GlobalVariableSet.GetGlobalVariableById(ident.VariableId);
                if (variable != null)
                {
                    // Identifiers whose variable no longer exists keep their original text.
                    text.ReplaceText(ident.StartPosition, ident.Length, "[[" + variable.Name + "]]");
                }
            }
            return text;
        }

        private void ProcessRichTextVariables()
        {
            RawValue.CleanExpressions();
            // Clearing first keeps repeated calls from adding duplicate entries.
            _Identifiers.Clear();
            // Variables are detected in the plain text, without formatting, and each result is
            // cast to GlobalVariable.
            _Identifiers.AddRange(from variable in Evaluater.getVariableSet(_Value.PlainText, ParentDocument.GlobalVariableSet)
                                  select new TextVariableIdentifier(Owner, new GlobalVariableLiteral(Owner, (GlobalVariable)variable)));
        }

        [ComVisible(true)]
        public static IEnumerable<string> GetVariablesInRichText(AxAttributedString value, GlobalVariableSet varSet)
        {

            return from variable in Evaluater.getVariableSet(value.PlainText, varSet) select variable.Name;          
        }

        #endregion

        #region Program Data Access

        /// <summary>
        /// Returns a piece of JavaScript that will evaluate to the literal.
        /// </summary>
        [ComVisible(true)]
        public override string GetJavaScript()
        {
            // Going through LiteralValue applies pending variable renames before the HTML
            // conversion.
            AxAttributedString exprValue = (AxAttributedString)LiteralValue;
            string s = AttributedStringFunctions.ToHtml(exprValue, Expr.Context.UsePointFontUnit, Expr.Context.DocumentDPI, null, true);

            // allow expressions here.
            s = Expr.EvaluateExprs(s, Scope);

            return s;
        }

        #endregion

        #region Commit and Load

        /// <summary>
        /// Commits the state of this object and its owned data to its associated persistence context.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            var ctx = AssociatedContext;

            ctx["attributed-string-value"] = _Value.GetRunListFromAttributedString();

            var identifierList = new OrderedList();
            // The list is stored in the context before it is filled. References keep the identity
            // of each identifier object rather than a copy of its data.
            ctx["variable-identifiers"] = identifierList;
            foreach (TextVariableIdentifier ident in _Identifiers)
                identifierList.Add(new InternalObjectReference(ident));

            LocalVariableSet.Save(this.Scope, ctx);
        }

        /// <summary>
        /// Informs this object to load its owned state and data from its associated persistence context.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            var ctx = AssociatedContext;
            // Pre-Quaratia 6 persistence
            if (ctx.PackageContext.SavedVersion < new Version(6, 0))
            {
                // Packages from before 6.0 store RTF under "value", with an optional "mac-value".
                // Both are canonicalised by the platform rich-text service and then converted
                // using the document's legacy base DPI.
                var val = (string)ctx["value"];
                var macVal = ctx["mac-value"];

                String macRtfString = macVal == null ? null : (string)macVal;
                String canonicalRtfString = AxPlatform.PlatformServices.RichTextServices.ProcessRtfLoad(val, macRtfString);
                _Value = AxPlatform.PlatformServices.RichTextServices.ConvertLegacyQuaratiaRtfToAttributedString(canonicalRtfString, ParentDocument.LegacyDocumentBaseDPI);
                
                _DoLegacyLoad = true;
            }
            else
            {
                _Value = ((OrderedList)ctx["attributed-string-value"]).GetAttributedStringFromRunList();
            }

            // If the list is absent, _Identifiers stays empty.
            var identifierList = (OrderedList)ctx["variable-identifiers"];
            if (identifierList != null)
                _Identifiers.AddRange(from obj in identifierList select (TextVariableIdentifier)((ObjectReference)obj).ReferredObject);
            
            Scope = LocalVariableSet.Load(ctx);
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            // The legacy path returns a clone with the names inserted by position, while the newer
            // path renames in place. The identifiers are then rebuilt from the resulting text,
            // replacing the loaded ones.
            _Value = _DoLegacyLoad ? LegacyGetRichTextWithVariables() : GetRichTextWithVariables();
            ProcessRichTextVariables();
        }

        #endregion

    }
}
