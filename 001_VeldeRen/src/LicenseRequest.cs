/*
 * Three kinds of license request: trial, license or support.
 */
namespace VeldeRen
{
  public enum LicenseRequest
  {
    Trial,
    License,
    Support,
  }

}
