using System;
using com.torvinex.wolf.config;

/// <summary>
/// Small predicate class that holds a reference to the template.
/// The constructor is set to take in the template type.
/// </summary>
public abstract class Predicate<TemplateType> : BasePredicate where TemplateType : RequirementTemplate
{
	/// <summary>
	/// Set once in the constructor; GetId and Template read from it.
	/// </summary>
	public readonly TemplateType template;

	protected Predicate(TemplateType template)
	{
		this.template = template;
	}

	public override string GetId()
	{
		return this.template.id;
	}

	public override RequirementTemplate Template
	{
		get { return this.template; }
	}
}
