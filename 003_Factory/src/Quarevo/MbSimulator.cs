/*
 * Decides whether an exercise or domain id belongs to this simulator by its prefix: with Id "sim",
 * "sim.a" matches but "simX.a" and "sim" do not.
 */
namespace Quarevo
{
	public class MbSimulator
	{
		public string Id { get; protected set; }

		public MbSimulator(string pId)
		{
			Id = pId;
		}

        public virtual bool isExerciseUIdSupported(string pExerciseUId)
		{
			if (pExerciseUId.StartsWith(Id + "."))
			{
				return true;
			}

			return false;
		}

		public virtual bool isDomainUIdSupported(string pDomainUId)
		{
			if (pDomainUId.StartsWith(Id + "."))
			{
				return true;
			}

			return false;
		}
	}
}
