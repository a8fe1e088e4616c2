namespace GALRENO.Persistence.QueryObjects
{
	// =============================================================

	/// <summary>
	/// Define the code-level enums that represent the supportd operations for each
	/// type of search condition
	/// </summary>
	public enum ValueComparisonOperator
	{
		EqualTo,
		NotEqualTo,
		GreaterThan,
		GreaterThanOrEqual,
		LessThan,
		LessThanOrEqual,
	}

	/// <summary>
	/// Each operator enum from here on pairs a test with its negated form.
	/// </summary>
	public enum BetweenOperator
	{
		Between,
		NotBetween
	}

	public enum ExistsOperator
	{
		Exists,
		NotExists
	}

	public enum InOperator
	{
		In,
		NotIn
	}

	public enum LikeOperator
	{
		Like, 
		NotLike
	}

	public enum NullTestOperator
	{
		Null,
		NotNull
	}

	// =============================================================
	// Define the qualifiers that indicate the style of comparison
	// for a ValueComparisonEvaluator - used to build the ANY|ALL|SOME 
	// condition used in ValueComparison qualification

	public enum GroupQuantifier
	{
		/// <summary>
		/// SQL treats ANY and SOME as synonyms, yet both are kept as separate values.
		/// </summary>
		Any,
		All,
		Some
	}

	// =============================================================
	// Define Boolean operators

	// NOTE: Not is in its own object because it takes a single operand (no lhs combination required)
	public enum CombinationOperator
	{
		And,
		Or
	}

	// Used in Expression, this defines whether (or not) the root search condition in the expression group
	// has a relationship at all to any previous and/or following search conditions
	public enum RootExpressionRelationship
	{
		IsRootExpression,
		ANDRelationship,
		ORRelationship
	}

	/// <summary>
	/// The reach of an expression group depends on the code that reads this value.
	/// </summary>
	public enum ExpressionGroupingLevel
	{
		GroupWithAll,
		GroupWithPrevious
	}
}//eof: namespace
