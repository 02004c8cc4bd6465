/*
 * Holds one of five contract kinds, chosen by which constructor overload is called. Each
 * constructor fills only its own field, so the matching getter returns that contract and the other
 * four return their type's default value.
 */
namespace ComponentBundles
{
	internal sealed class DependencyBundle
	{
		/// <summary>
		/// The fields are readonly, so a bundle keeps the contract it was built with for its whole
		/// life.
		/// </summary>
		private readonly FirstContracts.FirstContract first;

		private readonly SecondContracts.SecondContract second;

		private readonly ThirdContracts.ThirdContract third;

		private readonly FourthContracts.FourthContract fourth;

		private readonly FifthContracts.FifthContract fifth;

		public DependencyBundle(FirstContracts.FirstContract contract)
		{
			first = contract;
		}

		public DependencyBundle(SecondContracts.SecondContract contract)
		{
			second = contract;
		}

		public DependencyBundle(ThirdContracts.ThirdContract contract)
		{
			third = contract;
		}

		public DependencyBundle(FourthContracts.FourthContract contract)
		{
			fourth = contract;
		}

		public DependencyBundle(FifthContracts.FifthContract contract)
		{
			fifth = contract;
		}

		/// <summary>
		/// Callers must use the getter that matches the constructor. For example, a bundle built
		/// from a ThirdContract returns default here.
		/// </summary>
		internal FirstContracts.FirstContract GetFirst()
		{
			return first;
		}

		internal SecondContracts.SecondContract GetSecond()
		{
			return second;
		}

		internal ThirdContracts.ThirdContract GetThird()
		{
			return third;
		}

		internal FourthContracts.FourthContract GetFourth()
		{
			return fourth;
		}

		internal FifthContracts.FifthContract GetFifth()
		{
			return fifth;
		}
	}
}
