[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void finadAllPermissionsCompletedEventHandler(object sender, finadAllPermissionsCompletedEventArgs e);
