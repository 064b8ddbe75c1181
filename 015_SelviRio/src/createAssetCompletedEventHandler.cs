[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
public delegate void createAssetCompletedEventHandler(object sender, createAssetCompletedEventArgs e);
