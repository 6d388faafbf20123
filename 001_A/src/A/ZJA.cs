namespace A{enum ZJA:int{Header=0,Query=1,Template=2,Body=3,Local=4}}
