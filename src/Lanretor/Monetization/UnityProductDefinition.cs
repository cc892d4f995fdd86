using System;
using UnityEngine.Purchasing;

namespace Lanretor.Monetization
{
	/// <summary>
	/// One store product as configured in a ProductDefinitionList asset: its id and whether it is
	/// used up (coin packs) or owned for good (characters, the doubler).
	/// </summary>
	[Serializable]
	public class UnityProductDefinition
	{
		public string id;
		public ProductType type;
	}
}
