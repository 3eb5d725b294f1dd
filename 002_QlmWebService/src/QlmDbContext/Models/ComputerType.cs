/*
 * Maps an integer type id to a caption string, both stored and returned unchanged by simple
 * accessors.
 */
namespace QlmDbContext.Models
{
    public class ComputerType
    {

        int computerTypeId;
        public int ComputerTypeId
        {
            get { return computerTypeId; }
            set { computerTypeId = value; }
        }


        string computerTypeCaption;
        public string ComputerTypeCaption
        {
            get { return computerTypeCaption; }
            set { computerTypeCaption = value; }
        }


    }

}
