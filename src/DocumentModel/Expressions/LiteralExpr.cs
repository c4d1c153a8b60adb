/*
 * Declares the abstract base for literal expressions, which requires each subclass to supply a
 * display text and a read-write value object. DynamicPanelDiagramLiteral is one such subclass, and
 * its value is a path-and-id pair.
 */
using System;
using System.Security.Cryptography;
using Quaratia.Collections;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Wintellect.PowerCollections;

namespace Quaratia.DocumentModel.Expressions
{
    internal abstract class LiteralExpr : Expr
    {
        public LiteralExpr(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }
		
		public LiteralExpr(PackageObject owner) : base(owner) {}

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public abstract string LiteralTextValue
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get;
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public abstract object LiteralValue
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get;
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set;
        }
    }
}
