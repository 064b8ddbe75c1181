[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void findAssetsCurrentLocationCompletedEventHandler(object sender, findAssetsCurrentLocationCompletedEventArgs e);
