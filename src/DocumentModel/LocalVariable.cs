/*
 * Represents a named local variable bound to an expression and given a new Guid identity when
 * constructed.
 */
using System;
using Quaratia.DocumentModel.Expressions;

namespace Quaratia.DocumentModel
{
  public class LocalVariable : Quaratia.StringFunctionsParser.IVariable
  {
    private string _Name;
    private Expr _Expr;
    private Guid _VarId;

    public LocalVariable(string name, Expr expr)
    {
      VariableId = Guid.NewGuid();

      Name = name;
      Expression = expr;
    }

    public string Name
    {
      get { return _Name; }
      set { _Name = value; }
    }

    public Expr Expression
    {
      get { return _Expr; }
      set { _Expr = value; }
    }

    public Guid VariableId
    {
      get { return _VarId; }
      set { _VarId = value; }
    }

    public string GetQuaratiaScript()
    {
      string quaratiaString;
      try
      {
        // Any exception while generating the expression's script, including a null Expression,
        // falls back to the variable name.
        quaratiaString = Expression.GetJavaScript();
      }
      catch
      {
        quaratiaString = Name;
      }
      return quaratiaString;
    }
  }
}
