/*
 * Three named values for the kind of CRM installation.
 */
namespace VeldeRen
{
  public enum CRMInstallationTypeEnum
{
    OnPremises,
    Custom,
    SPLA,
}

}
