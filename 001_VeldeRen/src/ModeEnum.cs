/*
 * Two modes; tmStandard is zero, so it is the default value.
 */
namespace VeldeRen
{
  public enum ModeEnum
  {
    tmStandard,
    tmProfessional,
  }
}
