using Xunit; using Xunit.Abstractions; using UnityEngine;
public class Dbg { readonly ITestOutputHelper o; public Dbg(ITestOutputHelper o){this.o=o;}
 [Fact] public void D() { var dir=System.IO.Path.Combine(System.IO.Path.GetTempPath(),"dbg"+System.Guid.NewGuid());
  UnityEngine.Player.DataPath=dir; var err=new System.IO.StringWriter(); UnityEngine.Player.Error=err; UnityEngine.Player.Reset(); Player.Host.Boot();
  UnityEngine.Player.RegisterScene("menu", Player.MenuScene.Build); UnityEngine.SceneManagement.SceneManager.LoadScene("menu"); UnityEngine.Player.Frame();
  var w=new System.IO.StringWriter(); var h=new Player.Host(w); h.Run("click Puzzle"); h.Run("hover Piece4");
  o.WriteLine("cam "+(Camera.main? Camera.main.transform.position.ToString():"none")+" mouse "+Input.mousePosition+" piece "+Player.Host.Find("Piece4").transform.position+" screen "+Screen.width);
  o.WriteLine(w.ToString()); o.WriteLine(err.ToString()); o.WriteLine(UnityEngine.Player.Show()); } }
