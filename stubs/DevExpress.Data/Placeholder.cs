namespace DevExpress.Data { }
