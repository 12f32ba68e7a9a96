/*
 * Plain holder for a camera's address, port and login credentials.
 */
namespace Framework.Common.Model
{
  public  class CameraInfo
  {
      public string IP{set;get;}
      public int Port{set;get;}
      public string UserName{set;get;}
      public string Password{set;get;}

  }
}
