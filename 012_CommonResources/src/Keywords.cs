namespace CommonResources {
    /// <summary>
    ///   The keyword resources that the localization helper translates captions with by default
    ///   (CommonResources.Keywords.resources; the site hands in its own keywords instead).
    /// </summary>
    public class Keywords {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Keywords() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("CommonResources.Keywords", typeof(Keywords).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
