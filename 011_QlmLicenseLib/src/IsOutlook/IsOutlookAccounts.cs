/*
 * Plain holders for an email account (name and account ID) and a profile, each showing only its
 * name through ToString.
 */
namespace IsOutlook
{
    // IsEmailAccount
    public class IsEmailAccount 
    {
	    public   string name;
	    public   string accountID;

	    public override string ToString() 
        {
		    return name;
	    }
    }

    // IsEmailProfile
    public class IsEmailProfile 
    {
	    public   string name;

	    public override string ToString() 
        {
		    return name;
	    }
    }
}
