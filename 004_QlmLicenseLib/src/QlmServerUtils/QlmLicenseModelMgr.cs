/*
 * Defines license models as id and caption pairs and a manager that builds a list of them by
 * engine version and looks them up by caption. It also holds rules keyed on the ELicenseModel
 * enum: which models need an expiry, which model conversions are allowed, and which engine version
 * suits a key. The static members use QlmLicense helpers and share no state with the list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using QlmLicenseLib;

namespace QlmServerUtils
{
	public class QlmLicenseModel : IComparable<QlmLicenseModel>
	{
		public QlmLicenseModel(int id, string caption){Id=id; Caption=caption;}
		public override string ToString(){return Caption;}

		public int CompareTo(QlmLicenseModel other)
{

			// A null other makes this instance compare greater, so nulls sort first.
			if(other == null)
				return 1;

			QlmLicenseModel o = (QlmLicenseModel)other;
			// Ordering by Id is what List.Sort uses, because the type implements
			// IComparable<QlmLicenseModel>.
			return this.Id.CompareTo(o.Id);
		}
		public int CompareTo(object obj)
{

			// Compares the argument's text against this caption (argument first), e.g. an argument
			// "b" against Caption "a" gives a positive result.
			return obj.ToString().CompareTo(Caption);//if -1, on top, if 1, bottom...
		}
		public string Caption{get{return this.caption;} set{this.caption=value;}}
		public int Id{get{return this.id;} set{this.id=value;}}
		private string caption="";
		private int id=(int)0;
		/// <summary>
		/// Uses raw ids: 0, 1, 4 and 7 need no expiry; every other id, -1 included, does.
		/// </summary>
		public bool LicenseModelRequiresExpiryCriteria()
{

			switch(this.id)
{

				case 4:
				case 7:
				case 0:
				case 1:
				return false;
				default:
				return true;
			}
		}
	}
	public class QlmLicenseModelMgr
	{
		private List<QlmLicenseModel> _lstStatuses=new List<QlmLicenseModel>();
		private QlmLicenseModel _curSt;
    public QlmLicenseModelMgr(){}

    public List<QlmLicenseModel> LicenseModelList {get{return _lstStatuses;} set{_lstStatuses= value;}}
    public QlmLicenseModel CurrentLicenseModel {get{return _curSt;} set{_curSt = value;}}

    public void AddStatus(int id, string caption)
{

			QlmLicenseModel stNew = new QlmLicenseModel(id,caption);
			this._lstStatuses.Add(stNew);
		}
		public void InitializeStatuses()
{

			InitializeStatuses("");
		}
		

		/// <summary>
		/// Initializes the LicenseModel list
		/// </summary>

		public void InitializeStatuses(string engineVersion)
{

			// Clearing first keeps repeated calls from piling up duplicate entries.
			_lstStatuses.Clear();//remove anything...
			// Only the exact string "5.0" picks the short list; any other value, including the
			// empty string from the parameterless overload, gets all eleven models.
			if(engineVersion == "5.0")
{

				AddStatus((int)-1,"");
				AddStatus((int)0, "named_user");
				AddStatus((int)1, "evaluation");
				AddStatus((int)2, "concurrent_use");
				AddStatus((int)3, "total_use");
			}
			else
{

				// Insertion order, not id order, is the list order, and the empty-caption -1 entry
				// always comes first.
				AddStatus((int)-1,"");
				AddStatus((int)0, "named_user");
				AddStatus((int)1, "evaluation");
				AddStatus((int)7, "permanent_floating");
				AddStatus((int)4, "rental");
				AddStatus((int)3, "total_use");
				AddStatus((int)9, "evaluation_cloud");
				AddStatus((int)6, "subscription_cloud");
				AddStatus((int)2, "concurrent_use");
				AddStatus((int)8, "subscription_floating");
				AddStatus((int)5, "permanent_cloud");
			}
		}
		
		/// <summary>
		/// Finds the corresponding status for the caption specified
		/// </summary>
		
		
		public QlmLicenseModel FindStatus(string caption)
{

			// The caption must be non-null; it is trimmed and matched case-insensitively, so "
			// Rental " finds "rental", and the first match or null is returned.
			caption = caption.Trim();
			foreach(QlmLicenseModel st in _lstStatuses)
{

				if(String.Compare(caption,st.Caption,true)==0)
				return st;
			}
			
			return null;
		}
		/// <summary>
		/// Checks if the license model requires expiry criterion to be set
		/// </summary>
	
		public bool LicenseModelRequiresExpiryCriteria(string licenseModel)
{

			if(!string.IsNullOrEmpty(licenseModel))
{

				try
{

					// Enum.Parse is case-sensitive and also accepts numeric strings; a name it
					// can't parse is swallowed and gives false.
					var enumValue = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), licenseModel);
					return LicenseModelRequiresExpiryCriteria(enumValue);
				}
				catch
{

				}
			}

			return false;
		

	}

		public bool LicenseModelRequiresExpiryCriteria(ELicenseModel licenseModel)
{

			// Only these four models return false; every other value, including undefined ones,
			// returns true.
			switch(licenseModel)
{

				case ELicenseModel.named_user:
				case ELicenseModel.trial:
				case ELicenseModel.permanent_floating:
				case ELicenseModel.permanent_cloud:
				return false;
			}
			
	return true;
		}
		/// <summary>
		/// Checks if converting from one license model to another is allowed
		/// </summary>
	
		public static bool ValidateLicenseModelConversion(ELicenseModel newLicenseModel, ELicenseModel oldLicenseModel)
{

			// Identical models always pass. From trial or subscription, a permanent or named_user
			// target fails; from permanent, only another permanent target passes; any other old
			// model allows any target.
			bool bValid=true;
			if(oldLicenseModel != newLicenseModel)
{

				if(QlmLicense.IsLicenseModelTrialLicense(oldLicenseModel) ||
					QlmLicense.IsLicenseModelSubscriptionLicense(oldLicenseModel))
{

					if(QlmLicense.IsLicenseModelPermanentLicense(newLicenseModel) ||
						newLicenseModel == ELicenseModel.named_user)
						bValid = false;
				}
				else if(QlmLicense.IsLicenseModelPermanentLicense(oldLicenseModel))
{

					bValid = QlmLicense.IsLicenseModelPermanentLicense(newLicenseModel);
				}
			}

			return bValid;
		}
		public static string GetMostSuitableEngineVersion(string activationKey, string computerKey, ELicenseModel licenseModel, string defaultVersion)
{


		string mostSuitableEngineVersion= defaultVersion;
		// Below version 6 the default is returned unchanged; otherwise models matching
		// IsV6LicenseModel get "5.3", and the rest take the version from the computer key, or from
		// the activation key when there is no computer key.
		if(QlmLicense.IsEngineVersion6OrHigher(defaultVersion))
				{
					if(QlmLicense.IsV6LicenseModel(licenseModel))
						mostSuitableEngineVersion= "5.3";
					else
{

						if(!string.IsNullOrEmpty(computerKey))
							mostSuitableEngineVersion = QlmLicense.GetEngineVersionFromComputerKey(licenseModel, computerKey);
						else if(!string.IsNullOrEmpty(activationKey))
							mostSuitableEngineVersion = QlmLicense.GetEngineVersionFromActivationKey(licenseModel, activationKey);
					}
				}

				return mostSuitableEngineVersion;
			}
		}
	}
