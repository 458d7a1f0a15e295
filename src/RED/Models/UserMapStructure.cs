/*
 * Pairs a Structure with a build count. StructureId reads through to the Structure and is 0 when
 * none is set.
 */
namespace RED.Models
{

    public class UserMapStructure
    {
        public UserMapStructure()
        {
        }

        public Structure Structure { get; set; }
        public int BuildCount { get; set; }
        public int StructureId
        {
            get
            {
                if (Structure != null)
                    return Structure.StructureId;
                else
                    return 0;
            }
        }
    }
}
