namespace Wilson.ORMapper { }
